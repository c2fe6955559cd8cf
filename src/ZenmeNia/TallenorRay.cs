using UnityEngine;

namespace ZenmeNia
{
    /// <summary>Conversions between screen and world through cameras, and scene hits under a screen point.</summary>
    public static class TallenorRay
    {
        /// <summary>
        /// The point of the to camera's world that shows at the same screen position as worldPos does
        /// through the from camera, at the same distance in front; callers set z themselves.
        /// </summary>
        public static Vector3 ConvertCameraPos(Vector3 worldPos, Camera from, Camera to)
        {
            return to.ScreenToWorldPoint(from.WorldToScreenPoint(worldPos));
        }

        /// <summary>The nearest collider on layerMask under the screen position, within distance.</summary>
        public static bool RaycastByScreenPos(Camera camera, Vector3 screenPos, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Physics.Raycast(camera.ScreenPointToRay(screenPos), out hitInfo, distance, layerMask);
        }

        /// <summary>The world point under the screen position whose z is the given world z.</summary>
        public static Vector3 GetWorldPosByZ(Camera camera, Vector3 screenPos, float z)
        {
            Ray ray = camera.ScreenPointToRay(screenPos);
            if (Mathf.Abs(ray.direction.z) < 1E-06f)
            {
                // The view is parallel to the plane: take the point at the plane's distance instead.
                return camera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, Mathf.Abs(z - camera.transform.position.z)));
            }
            return ray.GetPoint((z - ray.origin.z) / ray.direction.z);
        }
    }
}
