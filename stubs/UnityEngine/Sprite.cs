// Stand-in for Unity's Sprite: a texture and the rectangle of it that the sprite shows; nothing is drawn.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        /// <summary>A blank placeholder sprite: a blank 2x2 texture, shown whole.</summary>
        private Sprite() : this(new Texture2D(2, 2), new Rect(0f, 0f, 2f, 2f))
        {
        }

        private Sprite(Texture2D texture, Rect rect)
        {
            this.texture = texture;
            this.rect = rect;
        }

        public Texture2D texture { get; }

        /// <summary>The part of the texture the sprite shows, in pixels.</summary>
        public Rect rect { get; }

        /// <summary>The pivot is not kept: nothing is drawn.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite(texture, rect) { name = texture != null ? texture.name : string.Empty };
        }
    }
}
