/*
 * Per-category lookup tables for the cover editor: item counts, grid layout, prefab name,
 * native-size flag and resource paths. Each is chosen by a switch on CoverEditCategory, with a
 * fallback for values no case handles.
 */
using UnityEngine;

public static class CoverCategoryExtensions
{

    /// <summary>
    /// Sticker has 15 items and BG, Dec and Cover have 6 each; any other category yields 0.
    /// </summary>
    public static int GetCounts(this CoverEditCategory category)
    {
        switch (category)
        {
            case CoverEditCategory.BG: return 6;
            case CoverEditCategory.Dec: return 6;
            case CoverEditCategory.Cover: return 6;
            case CoverEditCategory.Sticker: return 15;
        }
        return 0;
    }


    /// <summary>
    /// 当前这是每一个item的属性 不是父类的属性 
    /// </summary>
    public static GridInfo GetGridInfo(this CoverEditCategory category)
    {
        // These defaults stay in force for any category the switch does not list: padding
        // (0,0,25,25), 200 by 60 cells and 40 vertical spacing.
        var p = new GridInfo();
        p.padding = new RectOffset(0,0,25,25);
        p.cellSize = new Vector2(200,60);
        p.spacing = new Vector2(0,40);

        switch (category)
        {
            case CoverEditCategory.BG:
                   p.padding = new RectOffset(40,0,50,50);
                   p.cellSize = new Vector2(122, 86);
                   p.spacing = new Vector2(0,60);
                break;
            case CoverEditCategory.Cover:
                   // RectOffset takes left, right, top, bottom, so Cover and Dec shift items 4
                   // units left with 40 above and below.
                   p.padding = new RectOffset(-4,0,40,40);
                   p.cellSize = new Vector2(200, 220);
                   p.spacing = new Vector2(0, 10);
                   break;
            case CoverEditCategory.Dec:
                   p.padding = new RectOffset(-4, 0, 40,40);
                   p.cellSize = new Vector2(200, 220);
                   p.spacing = new Vector2(0, 10);
                   break;
            case CoverEditCategory.Sticker:
                   p.padding = new RectOffset(34, 0, 30, 30);
                   p.cellSize = new Vector2(134, 120);
                   p.spacing = new Vector2(0, 50);
                break;
        };

        return p;
    } 

        public static string GetItemPrefabsName(this CoverEditCategory category)
        {
            switch (category)
            {
                case CoverEditCategory.BG:
                    return "normale_clickbutton";
                case CoverEditCategory.Dec:
                    return "normale_clickbutton";
                case CoverEditCategory.Cover:
                    return "normale_clickbutton";
                case CoverEditCategory.Sticker:
                    return "sticker_button";
            }
            // Reached only for a category outside the four listed; Sticker alone uses
            // sticker_button.
            return string.Empty;
        }




    public static bool needNativeSize(this CoverEditCategory category)
    {
        if(category == CoverEditCategory.Sticker)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// BG has no case, so its path is just the prefix plus the index: BG with 3 gives icon/_3,
    /// while Sticker with 2 gives icon/Sticker_2.
    /// </summary>
    public static string GetItemSpritePath(this CoverEditCategory category, int index)
    {
        string s = "icon/";
        switch (category)
        {
            case CoverEditCategory.Cover:
                s += "cover";
                break;
            case CoverEditCategory.Dec:
                 s += "style";
                break;
            case CoverEditCategory.Sticker:
                  s  += "Sticker";
                break;

        }

        return string.Format("{0}_{1}", s , index);
    }



    /// <summary>
    /// Only Cover and Dec add a name, so Cover 1 maps to Pic/cover_1 and any other category to
    /// Pic/_ plus the index.
    /// </summary>
    public static string GetItemPicPath(this CoverEditCategory category, int index)
    {
        string s = "Pic/";

        switch (category)
        {
            case CoverEditCategory.Cover:
                s += "cover";
                break;
            case CoverEditCategory.Dec:
                s += "style";
                break;

        }

        return string.Format("{0}_{1}", s, index);
    }
}
