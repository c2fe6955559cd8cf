namespace ZenmeNia
{
    using System;
    using System.Collections.Generic;
    using UnityEngine.UI;

    /// <summary>
    /// A dress category of the catalogue and its items.
    /// </summary>
    [Serializable]
    public class TallenorDressCategoryHolder
    {
        public string id;
        public List<TallenorDressItemHolder> items = new List<TallenorDressItemHolder>();
    }

    /// <summary>
    /// A dress item of the catalogue: its price and lock, its icon, and the category it is in.
    /// </summary>
    [Serializable]
    public class TallenorDressItemHolder
    {
        public string id;
        public int price;
        public TallenorLockType lockType = TallenorLockType.Non;
        public string iconPath;

        public TallenorDressCategoryHolder ParentHolder { get; internal set; }

        public void LoadIconImage(Image image, bool nativeSize)
        {
            TallenorSprite.SetSprite(image, iconPath, nativeSize);
        }
    }
}
