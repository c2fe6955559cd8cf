using UnityEngine;
using UnityEngine.UI;

namespace ZenmeNia
{
    public static class TallenorSprite
    {
        /// <summary>Shows the sprite at path under Resources on the image, sized to the sprite when nativeSize is set.</summary>
        public static void SetSprite(Image image, string path, bool nativeSize = false)
        {
            if (image == null)
            {
                return;
            }
            image.sprite = Resources.Load<Sprite>(path);
            if (nativeSize)
            {
                image.SetNativeSize();
            }
        }
    }
}
