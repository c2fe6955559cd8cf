namespace ZenmeNia
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Keyed by TallenorMakeupCategory, which is a different type from Game.Makeup.GameMakeupCategory.
    /// </summary>
    public interface ITallenorMakeupData
    {
        List<TallenorMakeupCategoryData> GetCategoryList();
        TallenorMakeupCategoryData GetCategoryData(TallenorMakeupCategory pCategory);
        List<TallenorMakeupItemData> GetItemList(TallenorMakeupCategory pCategory);
        string GetMaterialProperty(TallenorMakeupPaintLayer layer);
    }
}
