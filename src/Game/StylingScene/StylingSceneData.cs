using Game.GLD;

namespace Game.StylingScene
{
    /// <summary>
    /// The styling scene being run: which station it is.
    /// </summary>
    public class StylingSceneData
    {
        public GLDStylingType StylingType;
    }
}
