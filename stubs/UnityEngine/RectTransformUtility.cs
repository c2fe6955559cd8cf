// Stand-in for Unity's RectTransformUtility: screen-point tests on UI rectangles, whose world units are screen pixels as for the event system.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>Whether the screen point falls inside the rectangle; the UI is taken as drawn at screen pixels, so the camera changes nothing.</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            return UI.Graphic.ScreenRect(rect).Contains(screenPoint);
        }
    }
}
