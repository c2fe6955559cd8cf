// Stand-in for Unity's Canvas: a root for UI; nothing is drawn.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace,
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;

        public Camera worldCamera;

        /// <summary>Canvases of a higher order draw over those of a lower one.</summary>
        public int sortingOrder;
    }
}
