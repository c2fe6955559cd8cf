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

        /// <summary>The world-space box around the given local-space corners.</summary>
        internal Bounds WorldBounds(Vector3 localMin, Vector3 localMax)
        {
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? localMin.x : localMax.x, (i & 2) == 0 ? localMin.y : localMax.y, (i & 4) == 0 ? localMin.z : localMax.z);
                Vector3 p = transform.TransformPoint(corner);
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }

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

    public class BoxCollider : Collider
    {
        [SerializeField]
        private Vector3 m_Center;
        [SerializeField]
        private Vector3 m_Size = Vector3.one;

        public override Bounds bounds => WorldBounds(m_Center - m_Size * 0.5f, m_Center + m_Size * 0.5f);

        internal override bool LocalRaycast(Vector3 origin, Vector3 direction, out float t)
        {
            float near = 0f, far = float.MaxValue;
            float[] o = { origin.x - m_Center.x, origin.y - m_Center.y, origin.z - m_Center.z };
            float[] d = { direction.x, direction.y, direction.z };
            float[] h = { Mathf.Abs(m_Size.x) * 0.5f, Mathf.Abs(m_Size.y) * 0.5f, Mathf.Abs(m_Size.z) * 0.5f };
            t = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1E-08f)
                {
                    if (o[i] < -h[i] || o[i] > h[i]) return false;
                    continue;
                }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
                if (near > far) return false;
            }
            // A ray that starts inside the box hits it at t = 0 here, whereas Unity's raycasts do
            // not detect a collider that contains the ray's origin.
            t = near;
            return true;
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
            // Sorted nearest first here; Unity makes no promise about the order of RaycastAll
            // results.
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }
}
