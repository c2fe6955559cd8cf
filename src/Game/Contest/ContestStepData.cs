/*
 * Describes one dance step of a contest type and builds its resource names from the type name and
 * index. Example: index 3 gives a texture suffix _03 and an item ID suffix _003. GetTexturePath
 * builds the same path as TexturePath without needing an instance.
 */
namespace Game.Contest
{
    public class ContestStepData
    {
        public ContestType type;
        public int index;
        public int[] keyFrames;
        public int totalFrame;

        #region getter and setter

        public string TexturePath
        {
            get
            {
                return string.Format("dancestep/{0}_{1:D2}", type.GetName(), index);
            }
        }

        public string GetAnimationName()
        {
            return string.Format("{0}_dance{1:D2}", type.GetName(), index);
        }

        public string GetItemID()
        {
            return string.Format("{0}_{1:D3}", type.GetName(), index);
        }
        #endregion

        public static string GetTexturePath(ContestType type, int index)
        {
            return string.Format("dancestep/{0}_{1:D2}", type.GetName(), index);
        }
    }
}
