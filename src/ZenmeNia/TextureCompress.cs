/*
 * Texture helpers. File re-encodes a texture as JPEG at falling quality until it fits a kilobyte
 * limit, then decodes the result into a new texture. Size rescales a texture by bilinear sampling
 * toward a height derived from the screen.
 */
using Game;
using UnityEngine;
using System.IO;

namespace ZenmeNia
{
    public static class TextureCompress  
    {
        /// <summary>
        /// 压缩图片文件大小
        /// </summary>
        /// <param name="limitI">文件多少k</param>
        /// <returns></returns>
        public static Texture2D File(this Texture2D source, int limitI = 300)
        {
            var quality = 100;
            var jpg = source.EncodeToJPG(quality);
            Debug.Log("图原始读取的字节数 " + (jpg.Length / 1000));
            //首轮判断，如果没有，则进行后续压缩
            while (jpg.Length / 1024 >= limitI && quality > 5)
            {
                quality -= 5;
                jpg = source.EncodeToJPG(quality);
                Debug.Log("当前大小：" + jpg.Length / 1000);
            }
            // LoadImage replaces the 2x2 placeholder size with the decoded image's dimensions.
            var texture = new Texture2D(2, 2);
             texture.LoadImage(jpg, false);
            Debug.Log("压缩成功，当前大小：" + jpg.Length / 1000);
            Debug.LogError(texture.width);
            return texture;
        }

        /// <summary>
        /// 压缩图片尺寸
        /// </summary>
        /// <param name="compressScale">压缩的比例</param>
        /// <returns></returns>
        public static Texture2D Size(Texture2D source, float compressScale)
        {

            //目标尺寸
            int targetHeight = (int)(Screen.height * compressScale);
            // targetmin ends up as the larger of the shorter side and targetHeight, so scale never
            // exceeds 1. With a 1920 screen and 0.5, a 2000x1500 source scales by 960/1500 to
            // 1280x960, while an 800x600 source keeps its size.
            int targetmin = Mathf.Min(source.width, source.height);
            if (targetmin < targetHeight)
                targetmin = targetHeight;

            float scale = (float)targetHeight / targetmin;
            int t_Width = (int)(source.width * scale);
            int t_Height = (int)(source.height * scale);

            Texture2D result = new Texture2D(t_Width, t_Height, source.format, false);


            for (int i = 0; i < t_Width; ++i)
            {
                for (int j = 0; j < t_Height; ++j)
                {
                    // Samples at normalized coordinates i/t_Width and j/t_Height; GetPixelBilinear
                    // needs a readable source texture.
                    Color newColor = source.GetPixelBilinear((float)i / t_Width, (float)j / t_Height);
                    result.SetPixel(i, j, newColor);
                }
            }

            // Apply uploads the SetPixel writes; without it the new pixels aren't sent to the GPU.
            result.Apply();
            return result;



        }

    }
}
