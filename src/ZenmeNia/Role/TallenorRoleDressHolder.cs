/*
 * The first read of Catalogue loads the JSON and runs Init. Init gives each item a link to its
 * category, indexes all items by id for GetItemHolder, and hands each scene a map of categories by
 * id so the scene can set itself up. Later reads return the same instance, so the catalogue is
 * shared and loaded at most once per run.
 */
namespace ZenmeNia
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The dress catalogue, dress/dress_catalogue: its categories and items, and what each scene
    /// offers of them.
    /// </summary>
    [Serializable]
    public class TallenorRoleDressHolder
    {
        private const string CATALOGUE_PATH = "dress/dress_catalogue";

        /// <summary>
        /// Cache behind Catalogue; null until the first read.
        /// </summary>
        private static TallenorRoleDressHolder s_Catalogue;

        public List<TallenorDressCategoryHolder> Categories = new List<TallenorDressCategoryHolder>();
        public List<TallenorRoleDressSceneHolder> Scenes = new List<TallenorRoleDressSceneHolder>();

        /// <summary>
        /// Filled only by Init, and Init runs only from Catalogue, so GetItemHolder relies on the
        /// instance having come from there.
        /// </summary>
        private Dictionary<string, TallenorDressItemHolder> m_Items;

        /// <summary>Read once, on first use.</summary>
        public static TallenorRoleDressHolder Catalogue
        {
            get
            {
                if (s_Catalogue == null)
                {
                    s_Catalogue = TallenorData.LoadFromJsonResource<TallenorRoleDressHolder>(CATALOGUE_PATH);
                    // Init runs before the instance is returned, so no caller sees items without
                    // their parent links or without the index.
                    s_Catalogue.Init();
                }
                return s_Catalogue;
            }
        }

        private void Init()
        {
            Dictionary<string, TallenorDressCategoryHolder> categories = TallenorData.CreateDictionary(Categories, category => category.id);
            foreach (TallenorDressCategoryHolder category in Categories)
            {
                // Back-link from each item to the category that lists it.
                category.items.ForEach(item => item.ParentHolder = category);
            }
            m_Items = TallenorData.CreateDictionary(Categories.SelectMany(category => category.items), item => item.id);
            Scenes.ForEach(scene => scene.Init(categories));
        }

        public TallenorRoleDressSceneHolder GetSceneHolder(string sceneId)
        {
            // The first scene with this id; null when none matches.
            return Scenes.FirstOrDefault(scene => scene.id == sceneId);
        }

        /// <summary>The catalogue item with this id; null when there is none.</summary>
        public TallenorDressItemHolder GetItemHolder(string itemId)
        {
            return m_Items.GetValue(itemId);
        }
    }
}
