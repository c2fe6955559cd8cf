namespace ZenmeNia
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The dress a scene offers the role: the items of the categories it names.
    /// </summary>
    [Serializable]
    public class TallenorRoleDressSceneHolder
    {
        public string id;
        public List<string> categories = new List<string>();

        private Dictionary<string, List<TallenorRoleDressItemHolder>> m_ItemHolders;

        internal void Init(Dictionary<string, TallenorDressCategoryHolder> categoryHolders)
        {
            m_ItemHolders = categories.ToDictionary(category => category,
                category => categoryHolders[category].items.Select(item => new TallenorRoleDressItemHolder(item)).ToList());
        }

        /// <summary>The category's items in catalogue order; null for a category this scene does not offer.</summary>
        public List<TallenorRoleDressItemHolder> GetItemHolders(string categoryId)
        {
            return m_ItemHolders.GetValue(categoryId);
        }
    }
}
