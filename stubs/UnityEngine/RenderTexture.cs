// Stand-in for Unity's RenderTexture: a texture a camera renders into, holding the blank pixels the camera stand-in renders.
namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        ARGB32 = 0,
    }

    public class RenderTexture : Texture
    {
        internal Color[] m_Pixels;

        /// <summary>A blank reference of wired content: no pixels.</summary>
        private RenderTexture() : this(0, 0, 0)
        {
        }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.ARGB32)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color[width * height];
        }

        /// <summary>The render texture that ReadPixels reads from.</summary>
        public static RenderTexture active { get; set; }

        public int antiAliasing { get; set; } = 1;
    }
}
