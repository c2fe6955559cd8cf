using UnityEngine;

/// <summary>
/// Transform and RectTransform helpers. In the global namespace, so files that import only
/// UnityEngine can call them.
/// </summary>
public static class TransformExtensions
{
    public static void SetLocal_X(this Transform transform, float x)
    {
        Vector3 position = transform.localPosition;
        position.x = x;
        transform.localPosition = position;
    }

    public static void SetLocal_Y(this Transform transform, float y)
    {
        Vector3 position = transform.localPosition;
        position.y = y;
        transform.localPosition = position;
    }

    /// <summary>Sets the world x.</summary>
    public static void Set_X(this Transform transform, float x)
    {
        Vector3 position = transform.position;
        position.x = x;
        transform.position = position;
    }

    /// <summary>
    /// The first child with the name; with recursive set, searches all descendants, depth first.
    /// Null when there is none.
    /// </summary>
    public static Transform FindNode(this Transform transform, string name, bool recursive)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
            Transform found = recursive ? child.FindNode(name, true) : null;
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>Destroys every child (at the end of the frame, as Destroy does).</summary>
    public static void RemoveAllChildren(this Transform transform)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(transform.GetChild(i).gameObject);
        }
    }

    /// <summary>Puts this object and all its descendants on the layer.</summary>
    public static void SetSelfAndChildLayer(this Transform transform, int layer)
    {
        transform.gameObject.layer = layer;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).SetSelfAndChildLayer(layer);
        }
    }

    public static float GetWidth(this RectTransform rectTransform)
    {
        return rectTransform.rect.width;
    }

    public static void SetWidth(this RectTransform rectTransform, float width)
    {
        rectTransform.sizeDelta = new Vector2(width, rectTransform.sizeDelta.y);
    }

    public static void SetHeight(this RectTransform rectTransform, float height)
    {
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
    }

    public static Vector2 GetSize(this RectTransform rectTransform)
    {
        return rectTransform.rect.size;
    }

    public static void SetSize(this RectTransform rectTransform, Vector2 size)
    {
        rectTransform.sizeDelta = size;
    }
}
