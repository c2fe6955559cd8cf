namespace ZenmeNia
{
    using UnityEngine;

    /// <summary>
    /// Screenshots taken through a camera.
    /// </summary>
    public static class CCShot
    {
        /// <summary>The part under rect (in the camera's pixels) of what the camera sees at its real size.</summary>
        public static Texture2D GetScreenShotWithRect(Rect rect, Camera camera, TextureFormat format)
        {
            return TallenorShot.CaptureScreen(rect, camera, 1f, format, 1);
        }
    }
}
