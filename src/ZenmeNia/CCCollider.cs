using System.Collections.Generic;
using UnityEngine;

namespace ZenmeNia
{
    /// <summary>
    /// Hit tests on UI through a camera: the UI items that take hits carry colliders, which a ray
    /// from the camera through a screen point meets.
    /// </summary>
    public static class CCCollider
    {
        /// <summary>The T components on the objects whose colliders lie under the screen point, nearest first.</summary>
        public static List<T> GetComponents<T>(Camera camera, Vector3 screenPos) where T : Component
        {
            List<T> components = new List<T>();
            foreach (RaycastHit hit in Physics.RaycastAll(camera.ScreenPointToRay(screenPos), camera.farClipPlane))
            {
                T component = hit.collider.GetComponent<T>();
                if (component != null)
                {
                    components.Add(component);
                }
            }
            return components;
        }
    }
}
