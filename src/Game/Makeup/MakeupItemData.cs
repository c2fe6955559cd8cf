/*
 * Describes makeup items as a category plus a number, and builds from them a unique key and an
 * icon resource path. Paths come from a fixed prefix per category followed by the index
 * zero-padded to three digits. GameMakeupCategoryData is a plain holder for a category's icon and
 * prefab paths.
 */
using ZenmeNia;

namespace Game.Makeup
{
    public class MakeupRoleItemData
    {
        public GameMakeupCategory category;
        public int index;

        public MakeupRoleItemData()
        {

        }

        /// <summary>
        /// Uses the enum name, so Hair with index 3 gives "Hair_3".
        /// </summary>
        public string GetItemOnlyId()
        {
            return category.ToString() + "_" + index.ToString();
        }

        public string GetIconPath()
        {
            string iconPath = string.Empty;
            // Categories not listed leave the prefix empty, which yields a bare "_007"-style
            // string.
            switch (category)
            {
                case GameMakeupCategory.Eyeshadow:
                    iconPath = "Sprite/eyeshadow/eyeshadow";
                    break;
                case GameMakeupCategory.Eyelash:
                    iconPath = "Sprite/eyelash/eyelash";
                    break;
                case GameMakeupCategory.Lipstick:
                    iconPath = "Sprite/lipstick/lipgloss";
                    break;
                case GameMakeupCategory.Painting:
                    iconPath = "Sprite/painting/painting";
                    break;
                case GameMakeupCategory.Hair:
                    iconPath = "role/hair/common/icons/hair";
                    break;
                case GameMakeupCategory.NailShape:
                    iconPath = "sprite/shape/shape";
                    break;
                case GameMakeupCategory.NailColor:
                    iconPath = "sprite/nailcolor/nailcolor";
                    break;
                case GameMakeupCategory.NailSticker:
                    iconPath = "sprite/pattern/pattern";
                    break;
            }

            // D3 pads to three digits, so Eyeshadow index 7 gives
            // "Sprite/eyeshadow/eyeshadow_007". Indexes above 999 print in full without
            // truncation.
            return string.Format("{0}_{1:D3}", iconPath, this.index);
        }
    }

    public class GameMakeupCategoryData
    {

        public GameMakeupCategory Category;
        public string IconNormalPath;
        public string IconSelectedPath;
        public string ItemPrefabsPath;
    }
}
