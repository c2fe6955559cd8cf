// Stand-in for Unity's asset types: ScriptableObject, TextAsset and readable textures (JPG/PNG through StbImageSharp and StbImageWriteSharp, also as ImageConversion).
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = string.Empty;
            return instance;
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        /// <summary>A blank placeholder: empty text.</summary>
        private TextAsset() : this(string.Empty)
        {
        }

        public string text { get; }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }

        public virtual int height { get; protected set; }

        public TextureWrapMode wrapMode { get; set; }
    }

    /// <summary>Pixels are kept as colours, row 0 at the bottom as in Unity.</summary>
    public class Texture2D : Texture
    {
        private Color[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// mipChain is ignored and no mipmaps exist; format is only recorded, since pixels are
        /// always held as colours and encoded as RGBA.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Resize(width, height);
            format = textureFormat;
        }

        /// <summary>A blank placeholder texture.</summary>
        private Texture2D() : this(2, 2)
        {
        }

        public TextureFormat format { get; private set; }

        private void Resize(int w, int h)
        {
            width = w;
            height = h;
            m_Pixels = new Color[w * h];
        }

        public Color GetPixel(int x, int y)
        {
            // Coordinates are always clamped here, whatever wrapMode says; Unity repeats them when
            // wrapMode is Repeat. GetPixelBilinear goes through this method, so it clamps too.
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return m_Pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = color;
        }

        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
            float fx = x - x0, fy = y - y0;
            Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.Lerp(bottom, top, fy);
        }

        /// <summary>
        /// Copies the source rectangle of RenderTexture.active into this texture at (destX, destY);
        /// pixels outside either texture are left out.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            // Reads the active RenderTexture's pixel array directly; with none active this throws,
            // where Unity reads from the screen.
            RenderTexture from = RenderTexture.active;
            int x0 = (int)source.x, y0 = (int)source.y;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = x0 + x, sy = y0 + y;
                    if (sx < 0 || sy < 0 || sx >= from.width || sy >= from.height) continue;
                    SetPixel(destX + x, destY + y, from.m_Pixels[sy * from.width + sx]);
                }
            }
        }

        /// <summary>
        /// Empty in this stub; Unity uploads the pixels to the GPU here. The stub needs no upload,
        /// because every read above already uses the stored colours.
        /// </summary>
        public void Apply()
        {
        }

        public byte[] EncodeToJPG(int quality)
        {
            return Encode(stream => new ImageWriter().WriteJpg(Bytes(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, quality));
        }

        public byte[] EncodeToPNG()
        {
            return Encode(stream => new ImageWriter().WritePng(Bytes(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream));
        }

        private static byte[] Encode(Action<Stream> write)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                write(stream);
                return stream.ToArray();
            }
        }

        /// <summary>RGBA bytes, top row first, as image files keep them.</summary>
        private byte[] Bytes()
        {
            byte[] data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color c = m_Pixels[(height - 1 - y) * width + x];
                    int i = (y * width + x) * 4;
                    data[i] = ToByte(c.r);
                    data[i + 1] = ToByte(c.g);
                    data[i + 2] = ToByte(c.b);
                    data[i + 3] = ToByte(c.a);
                }
            }
            return data;
        }

        private static byte ToByte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);

        /// <summary>
        /// markNonReadable is ignored, so the texture stays readable after loading, unlike Unity
        /// when it is true.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            Resize(image.Width, image.Height);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int i = (y * width + x) * 4;
                    m_Pixels[(height - 1 - y) * width + x] = new Color(image.Data[i] / 255f, image.Data[i + 1] / 255f, image.Data[i + 2] / 255f, image.Data[i + 3] / 255f);
                }
            }
            return true;
        }
    }

    /// <summary>Image encoding and decoding of textures, handed on to Texture2D.</summary>
    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(Texture2D tex)
        {
            return tex.EncodeToPNG();
        }

        public static bool LoadImage(Texture2D tex, byte[] data, bool markNonReadable)
        {
            return tex.LoadImage(data, markNonReadable);
        }
    }
}
