namespace ZenmeNia
{
    using System.IO;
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

        /// <summary>The part under rect (in the camera's pixels) of what the camera sees, without alpha.</summary>
        public static Texture2D CaptureCameras(Rect rect, Camera camera)
        {
            return GetScreenShotWithRect(rect, camera, TextureFormat.RGB24);
        }

        /// <summary>Writes the texture as a PNG of that name to the cache folder; returns its path.</summary>
        public static string SaveTexture(string name, Texture2D texture)
        {
            string path = Path.Combine(Application.temporaryCachePath, name);
            File.WriteAllBytes(path, texture.EncodeToPNG());
            return path;
        }
    }
}
