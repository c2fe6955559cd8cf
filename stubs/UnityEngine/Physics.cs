// Stand-in for Unity's 3D physics queries: rays against the colliders on active objects, filtered by layer.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction
        {
            get { return m_Direction; }
            set { m_Direction = value.normalized; }
        }

        public Vector3 GetPoint(float distance) => origin + m_Direction * distance;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }

        public Transform transform => collider != null ? collider.transform : null;

        public Vector3 point { get; internal set; }

        public float distance { get; internal set; }
    }

    public struct LayerMask
    {
        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    /// <summary>A plain Collider (a blank placeholder) has no shape: rays miss it and its bounds are its position.</summary>
    public class Collider : Component
    {
        /// <summary>The world-space box around the collider.</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        /// <summary>Distance along the ray to where it enters the collider, or false when it misses.</summary>
        internal bool Raycast(Ray ray, out float distance)
        {
            // Tested in the collider's local space, so the transform's rotation and scale apply.
            Vector3 origin = transform.InverseTransformPoint(ray.origin);
            Vector3 direction = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
            distance = 0f;
            if (!LocalRaycast(origin, direction, out float t)) return false;
            distance = Vector3.Distance(ray.origin, transform.TransformPoint(origin + direction * t));
            return true;
        }

        /// <summary>The smallest t at or after 0 where origin + direction * t is inside the shape.</summary>
        internal virtual bool LocalRaycast(Vector3 origin, Vector3 direction, out float t)
        {
            t = 0f;
            return false;
        }
    }

    public static class Physics
    {
        /// <summary>Every layer but 2, Ignore Raycast.</summary>
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }

        /// <summary>Every collider the ray enters within maxDistance, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject go in Engine.AllGameObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider collider in go.GetComponents<Collider>())
                {
                    if (collider.Raycast(ray, out float distance) && distance <= maxDistance)
                    {
                        hits.Add(new RaycastHit { collider = collider, point = ray.GetPoint(distance), distance = distance });
                    }
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }
}
