/*
 * Supplies the static catalogue for the makeup screens: category descriptors (icon and prefab
 * paths) and, per category, a list of item entries. Both are built in code on first request and
 * then cached in the two fields. The category and hair getters share m_CategoryList, so whichever
 * runs first fills it, and every later call of either getter returns that same list. All eight
 * item lists are built together by the first GetMakeupItemList call. GetMakeupCategoryData
 * searches the cached list without building it, so one of the two list getters must run first. The
 * static helpers give one fixed grid layout and index-0 entries that no built item list contains.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Makeup
{
    public class GameMakeupData
    {
        /// <summary>
        /// Cached category descriptors; null until a list getter runs, then filled by one of the
        /// two Init methods and kept for the object's lifetime.
        /// </summary>
        private List<GameMakeupCategoryData> m_CategoryList;
        /// <summary>
        /// Item entries keyed by category, filled all at once by InitItemData; a category without
        /// an entry makes GetMakeupItemList return null.
        /// </summary>
        private Dictionary<GameMakeupCategory, List<MakeupRoleItemData>> m_ItemDatas;

        /// <summary>
        /// Linear search that returns the first descriptor whose Category matches, or null when
        /// none does. It does not build the list, so while m_CategoryList is still null the foreach
        /// throws a NullReferenceException.
        /// </summary>
        public GameMakeupCategoryData GetMakeupCategoryData(GameMakeupCategory pCategory)
        {
            foreach (var vData in m_CategoryList)
            {
                if (vData.Category == pCategory)
                {
                    return vData;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the face makeup categories on the first call. Because the cache is shared with
        /// GetHairCategoryList, this returns the hair and nail list instead if that method ran
        /// first.
        /// </summary>
        public List<GameMakeupCategoryData> GetMakeupCategoryList()
        {
            if (m_CategoryList == null)
            {
                InitMakeupCategoryData();
            }
            return m_CategoryList;
        }

        /// <summary>
        /// Same lazy pattern as GetMakeupCategoryList over the same field: only the first of the
        /// two getters decides what the list contains.
        /// </summary>
        public List<GameMakeupCategoryData> GetHairCategoryList()
        {
            if (m_CategoryList == null)
            {
                InitHairCategoryData();
            }
            return m_CategoryList;
        }

        /// <summary>
        /// Builds all item lists on the first call, then looks up the category. For example,
        /// Lipstick gives 16 entries with index 1 to 16, and a category with no list gives null.
        /// The returned list is the cached instance, so changes a caller makes to it persist for
        /// later calls.
        /// </summary>
        public List<MakeupRoleItemData> GetMakeupItemList(GameMakeupCategory pCategory)
        {
            if (m_ItemDatas == null)
            {
                InitItemData();
            }
            if (m_ItemDatas.ContainsKey(pCategory))
            {
                return m_ItemDatas[pCategory];
            }
            return null;
        }

        /// <summary>
        /// Only reached when the cache is null, so the null check here always creates a new list.
        /// The added descriptors end up in the order Eyeshadow, Eyelash, Lipstick, Painting, which
        /// is the order callers receive them in.
        /// </summary>
        private void InitMakeupCategoryData()
        {
            if(m_CategoryList==null)
            {
                m_CategoryList = new List<GameMakeupCategoryData>();
            }

            GameMakeupCategoryData vLipstickCategory = new GameMakeupCategoryData();
            vLipstickCategory.Category = GameMakeupCategory.Lipstick;
            vLipstickCategory.IconNormalPath = "Sprite/Category/icon_lipstick";
            vLipstickCategory.IconSelectedPath = "Sprite/Category/icon_lipstick_xz";
            vLipstickCategory.ItemPrefabsPath = "prefabs/Makeup_Item_Lipstick";

            GameMakeupCategoryData vFacepaintingCategory = new GameMakeupCategoryData();
            vFacepaintingCategory.Category = GameMakeupCategory.Painting;
            vFacepaintingCategory.IconNormalPath = "Sprite/Category/icon_painting";
            vFacepaintingCategory.IconSelectedPath = "Sprite/Category/icon_painting_xz";
            vFacepaintingCategory.ItemPrefabsPath = "prefabs/Makeup_Item_Painting";

            GameMakeupCategoryData vHeishadowCategory = new GameMakeupCategoryData();
            vHeishadowCategory.Category = GameMakeupCategory.Eyeshadow;
            vHeishadowCategory.IconNormalPath = "Sprite/Category/icon_eyeshadow";
            vHeishadowCategory.IconSelectedPath = "Sprite/Category/icon_eyeshadow_xz";
            vHeishadowCategory.ItemPrefabsPath = "prefabs/Makeup_Item_EyeShadow";

            GameMakeupCategoryData vHeilashCategory = new GameMakeupCategoryData();
            vHeilashCategory.Category = GameMakeupCategory.Eyelash;
            vHeilashCategory.IconNormalPath = "Sprite/Category/icon_eyelash";
            vHeilashCategory.IconSelectedPath = "Sprite/Category/icon_eyelash_xz";
            vHeilashCategory.ItemPrefabsPath = "prefabs/Makeup_Item_EyeLash";

            GameMakeupCategoryData vHairStyleCategory = new GameMakeupCategoryData();
            vHairStyleCategory.Category = GameMakeupCategory.Hair;
            vHairStyleCategory.IconNormalPath = "Sprite/Category/icon_hair";
            vHairStyleCategory.IconSelectedPath = "Sprite/Category/icon_hair_xz";
            vHairStyleCategory.ItemPrefabsPath = "prefabs/Makeup_Item_HairStyle";

            m_CategoryList.Add(vHeishadowCategory);
            m_CategoryList.Add(vHeilashCategory);
            m_CategoryList.Add(vLipstickCategory);
            m_CategoryList.Add(vFacepaintingCategory);
        }

        /// <summary>
        /// Fills the shared list with four descriptors in the order Hair, NailShape, NailColor,
        /// NailSticker.
        /// </summary>
        private void InitHairCategoryData()
        {
            if (m_CategoryList == null)
            {
                m_CategoryList = new List<GameMakeupCategoryData>();
            }

            GameMakeupCategoryData vHairStyleCategory = new GameMakeupCategoryData();
            vHairStyleCategory.Category = GameMakeupCategory.Hair;
            vHairStyleCategory.IconNormalPath = "Sprite/Category/icon_hair";
            vHairStyleCategory.IconSelectedPath = "Sprite/Category/icon_hair_xz";
            vHairStyleCategory.ItemPrefabsPath = "prefabs/Makeup_Item_HairStyle";

            GameMakeupCategoryData vNailShapeCategory = new GameMakeupCategoryData();
            vNailShapeCategory.Category = GameMakeupCategory.NailShape;
            vNailShapeCategory.IconNormalPath = "Sprite/Category/nail_shape";
            vNailShapeCategory.IconSelectedPath = "Sprite/Category/nail_shape01";
            vNailShapeCategory.ItemPrefabsPath = "prefabs/Makeup_Item_nailShape";

           GameMakeupCategoryData vNailColorCategory = new GameMakeupCategoryData();
            vNailColorCategory.Category = GameMakeupCategory.NailColor;
            vNailColorCategory.IconNormalPath = "Sprite/Category/nail_polish";
            vNailColorCategory.IconSelectedPath = "Sprite/Category/nail_polish01";
            vNailColorCategory.ItemPrefabsPath = "prefabs/Makeup_Item_nailColor";

            GameMakeupCategoryData vNailStickerCategory = new GameMakeupCategoryData();
            vNailStickerCategory.Category = GameMakeupCategory.NailSticker;
            vNailStickerCategory.IconNormalPath = "Sprite/Category/nail_stickers";
            vNailStickerCategory.IconSelectedPath = "Sprite/Category/nail_stickers01";
            vNailStickerCategory.ItemPrefabsPath = "prefabs/Makeup_Item_nailPattern";

            m_CategoryList.Add(vHairStyleCategory);
            m_CategoryList.Add(vNailShapeCategory);
            m_CategoryList.Add(vNailColorCategory);
            m_CategoryList.Add(vNailStickerCategory);
        }

        /// <summary>
        /// Builds one list per category, each entry carrying its category and an index from the
        /// loop. For 1-based loops the count equals the upper bound: Lipstick 16, Painting 10,
        /// Eyelash 12, Eyeshadow 16, Hair 10, NailShape 5, NailSticker 12. Dictionary.Add throws on
        /// a repeated key, but the only caller runs this while m_ItemDatas is null.
        /// </summary>
        void InitItemData()
        {
            if (m_ItemDatas == null)
            {
                m_ItemDatas = new Dictionary<GameMakeupCategory, List<MakeupRoleItemData>>();
            }

            // Reused as a loop variable, but every iteration assigns a fresh object before adding
            // it, so no two list slots share an instance.
            MakeupRoleItemData item;
            //口红
            List<MakeupRoleItemData> listLipstick = new List<MakeupRoleItemData>();
            for (int i = 1; i <= 16; i++)
            {
                item = new MakeupRoleItemData();
                item.index = i;
                item.category = GameMakeupCategory.Lipstick;
                listLipstick.Add(item);
            }
            m_ItemDatas.Add(GameMakeupCategory.Lipstick, listLipstick);

            //脸谱
            List<MakeupRoleItemData> listPainting = new List<MakeupRoleItemData>();
            for (int i = 1; i <= 10; i++)
            {
                item = new MakeupRoleItemData();
                item.index = i;
                item.category = GameMakeupCategory.Painting;
                listPainting.Add(item);
            }
            m_ItemDatas.Add(GameMakeupCategory.Painting, listPainting);

            //睫毛膏
            List<MakeupRoleItemData> listEyeLash = new List<MakeupRoleItemData>();
            for (int i = 1; i <= 12; i++)
            {
                item = new MakeupRoleItemData();
                item.index = i;
                item.category = GameMakeupCategory.Eyelash;
                listEyeLash.Add(item);
            }
            m_ItemDatas.Add(GameMakeupCategory.Eyelash, listEyeLash);

            //黑眼圈
            List<MakeupRoleItemData> listEyeShade = new List<MakeupRoleItemData>();
            for (int i = 1; i <= 16; i++)
            {
                item = new MakeupRoleItemData();
                item.index = i;
                item.category = GameMakeupCategory.Eyeshadow;
                listEyeShade.Add(item);
            }
            listEyeShade.Sort((x, y) => x.index.CompareTo(y.index));
            m_ItemDatas.Add(GameMakeupCategory.Eyeshadow, listEyeShade);

            //发型
            List<MakeupRoleItemData> listHair = new List<MakeupRoleItemData>();
            for (int i = 1; i <= 10; i++)
            {
                item = new MakeupRoleItemData();
                item.index = i;
                item.category = GameMakeupCategory.Hair;
                listHair.Add(item);
            }
            m_ItemDatas.Add(GameMakeupCategory.Hair, listHair);

            //甲型
            List<MakeupRoleItemData> listNailShape = new List<MakeupRoleItemData>();
            for(int i = 1; i <= 5; i++)
            {
                item = new MakeupRoleItemData();
                item.index = i;
                item.category = GameMakeupCategory.NailShape;
                listNailShape.Add(item);
            }
            m_ItemDatas.Add(GameMakeupCategory.NailShape, listNailShape);

            //甲色
            List<MakeupRoleItemData> listNailColor = new List<MakeupRoleItemData>();
            // Starts at 2, so the 12 NailColor entries carry indices 2 to 13 and index 1 does not
            // appear in this list.
            for(int i = 2; i <= 13; i++)
            {
                item = new MakeupRoleItemData();
                item.index = i;
                item.category = GameMakeupCategory.NailColor;
                listNailColor.Add(item);
            }
            m_ItemDatas.Add(GameMakeupCategory.NailColor, listNailColor);

            //甲贴
            List<MakeupRoleItemData> listNailSticker = new List<MakeupRoleItemData>();
            for (int i = 1; i <= 12; i++)
            {
                item = new MakeupRoleItemData();
                item.index = i;
                item.category = GameMakeupCategory.NailSticker;
                listNailSticker.Add(item);
            }
            m_ItemDatas.Add(GameMakeupCategory.NailSticker, listNailSticker);
        }

        /// <summary>
        /// Returns a new GridInfo on every call. Every category, including Eyeshadow and Eyelash,
        /// falls into the same branch, so the layout never varies with the argument.
        /// </summary>
        public static GridInfo GetGridInfo(GameMakeupCategory category)
        {
            GridInfo gridInfo = new GridInfo();
            switch (category)
            {
                case GameMakeupCategory.Eyeshadow:
                case GameMakeupCategory.Eyelash:
                default:
                    // RectOffset takes left, right, top, bottom: 20 px left and 10 px top padding,
                    // 140×140 cells, and 20 px vertical with no horizontal spacing.
                    gridInfo.padding = new RectOffset(20, 0, 10, 0);
                    gridInfo.cellSize=new Vector2(140,140);
                    gridInfo.spacing = new Vector2(0, 20);
                    break;
            }
            return gridInfo;
        }

        /// <summary>
        /// For the seven face and nail categories listed, creates an entry with the requested
        /// category and index 0. No list from InitItemData contains index 0, since they start at 1,
        /// or at 2 for NailColor.
        /// </summary>
        public static MakeupRoleItemData GetClearItemData(GameMakeupCategory category)
        {
            // For Hair or any category not in the switch, the object is returned with its fields
            // left as this constructor sets them.
            MakeupRoleItemData data = new MakeupRoleItemData();
            switch (category)
            {
                case GameMakeupCategory.Eyeshadow:
                    data.category = GameMakeupCategory.Eyeshadow;
                    data.index = 0;
                    break;
                case GameMakeupCategory.Eyelash:
                    data.category = GameMakeupCategory.Eyelash;
                    data.index = 0;
                    break;
                case GameMakeupCategory.Lipstick:
                    data.category = GameMakeupCategory.Lipstick;
                    data.index = 0;
                    break;
                case GameMakeupCategory.Painting:
                    data.category = GameMakeupCategory.Painting;
                    data.index = 0;
                    break;
                case GameMakeupCategory.NailShape:
                    data.category = GameMakeupCategory.NailShape;
                    data.index = 0;
                    break;
                case GameMakeupCategory.NailColor:
                    data.category = GameMakeupCategory.NailColor;
                    data.index = 0;
                    break;
                case GameMakeupCategory.NailSticker:
                    data.category = GameMakeupCategory.NailSticker;
                    data.index = 0;
                    break;
            }
            return data;
        }
    }
}
