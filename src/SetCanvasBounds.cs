/*
 * Sets a panel's anchors from a screen rectangle converted to 0..1 fractions, and reports the
 * horizontal share of the screen those anchors span.
 */
using UnityEngine;

public class SetCanvasBounds : MonoBehaviour
{
    public RectTransform panel;
    Rect lastSafeArea = new Rect(0, 0, 0, 0);
  
    Rect GetSafeArea()
    {
        float x = 0;
        float y = 0;
        float width = Screen.width;
        float height = Screen.height;

        return new Rect(x, y, width, height);
    }

    void ApplySafeArea(Rect area)
    {
        Vector2 anchorMin = area.position;
        Vector2 anchorMax = area.position + area.size;

        // Dividing by the screen size turns pixels into normalized anchors; a full-screen rect
        // gives anchors (0,0) to (1,1).
        anchorMin.x /= Screen.width;
        anchorMin.y /= Screen.height;
        anchorMax.x /= Screen.width;
        anchorMax.y /= Screen.height;

        panel.anchorMin = anchorMin;
        panel.anchorMax = anchorMax;

        lastSafeArea = area;
    }

    public float GetLandscapeRatio()
    {
        return panel.anchorMax.x - panel.anchorMin.x;
    }

    void Update()
    {
 
    }
}
