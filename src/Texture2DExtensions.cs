using UnityEngine;

/// <summary>In the global namespace, so files that do not import ZenmeNia can call it.</summary>
public static class Texture2DExtensions
{
    /// <summary>A sprite showing the whole texture (see CCTool.TextureToSprite).</summary>
    public static Sprite TextureToSprite(this Texture2D texture)
    {
        return ZenmeNia.CCTool.TextureToSprite(texture);
    }
}
