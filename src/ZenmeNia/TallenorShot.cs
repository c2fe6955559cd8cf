namespace ZenmeNia
{
    using UnityEngine;

    /// <summary>
    /// Shots of what a camera sees, rendered off screen.
    /// </summary>
    public static class TallenorShot
    {
        /// <summary>
        /// Renders the camera into a render texture of its pixel size times scale and reads back
        /// the part under rect (in the camera's pixels), scaled the same.
        /// </summary>
        public static Texture2D CaptureScreen(Rect rect, Camera camera, float scale, TextureFormat format, int antiAliasing)
        {
            var renderTexture = new RenderTexture(Mathf.RoundToInt(camera.pixelWidth * scale), Mathf.RoundToInt(camera.pixelHeight * scale), 24);
            renderTexture.antiAliasing = antiAliasing;
            camera.targetTexture = renderTexture;
            camera.Render();

            var readRect = new Rect(Mathf.RoundToInt(rect.x * scale), Mathf.RoundToInt(rect.y * scale),
                Mathf.RoundToInt(rect.width * scale), Mathf.RoundToInt(rect.height * scale));
            var texture = new Texture2D((int)readRect.width, (int)readRect.height, format, false);
            RenderTexture.active = renderTexture;
            texture.ReadPixels(readRect, 0, 0);
            texture.Apply();

            RenderTexture.active = null;
            camera.targetTexture = null;
            Object.Destroy(renderTexture);
            return texture;
        }
    }
}
