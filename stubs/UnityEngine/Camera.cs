// Stand-in for Unity's Camera: the projection between world and screen, computed for real from the camera's transform; rendering gives blank pixels.
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
    }

    /// <summary>Draws to its rect of the screen (Screen.width x Screen.height); the transform's scale is ignored, as Unity does.</summary>
    public sealed class Camera : Behaviour
    {
        [SerializeField]
        private float m_FieldOfView = 60f;
        [SerializeField]
        private float m_NearClipPlane = 0.3f;
        [SerializeField]
        private float m_FarClipPlane = 1000f;
        [SerializeField]
        private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        [SerializeField]
        private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField]
        private Color m_BackGroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
        [SerializeField]
        private int m_CullingMask = -1;
        [SerializeField]
        private float m_Depth;
        /// <summary>An orthographic camera shows a box of half-height m_OrthographicSize, the same at every distance.</summary>
        [SerializeField]
        private bool m_Orthographic;
        [SerializeField]
        private float m_OrthographicSize = 5f;

        /// <summary>
        /// Stands in for the camera tagged MainCamera: the first enabled camera on an active object
        /// named "Main Camera" (Unity's default name) or "MainCamera"; null when there is none.
        /// </summary>
        public static Camera main => allCameras.FirstOrDefault(c => c.name == "Main Camera" || c.name == "MainCamera");

        /// <summary>The enabled cameras on active objects.</summary>
        public static Camera[] allCameras => Engine.s_Behaviours.OfType<Camera>().Where(c => !c.m_Destroyed && c.enabled && c.gameObject.activeInHierarchy).ToArray();

        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView
        {
            get { return m_FieldOfView; }
            set { m_FieldOfView = value; }
        }

        public float nearClipPlane
        {
            get { return m_NearClipPlane; }
            set { m_NearClipPlane = value; }
        }

        public float farClipPlane
        {
            get { return m_FarClipPlane; }
            set { m_FarClipPlane = value; }
        }

        public CameraClearFlags clearFlags
        {
            get { return m_ClearFlags; }
            set { m_ClearFlags = value; }
        }

        public Color backgroundColor
        {
            get { return m_BackGroundColor; }
            set { m_BackGroundColor = value; }
        }

        /// <summary>The layers the camera renders, one bit per layer.</summary>
        public int cullingMask
        {
            get { return m_CullingMask; }
            set { m_CullingMask = value; }
        }

        /// <summary>Drawing order among cameras: higher draws later, on top.</summary>
        public float depth
        {
            get { return m_Depth; }
            set { m_Depth = value; }
        }

        /// <summary>The texture Render draws into; null draws to the screen.</summary>
        public RenderTexture targetTexture { get; set; }

        /// <summary>
        /// Renders the camera now. The renderer is not rebuilt: the target texture is cleared to the
        /// background colour when clearFlags is Color, otherwise to transparent, and nothing is drawn on it.
        /// </summary>
        public void Render()
        {
            if (targetTexture == null) return;
            Color clear = m_ClearFlags == CameraClearFlags.Color ? m_BackGroundColor : Color.clear;
            for (int i = 0; i < targetTexture.m_Pixels.Length; i++) targetTexture.m_Pixels[i] = clear;
        }

        /// <summary>The part of the screen the camera draws to, in 0..1 of the screen.</summary>
        public Rect rect
        {
            get { return m_Rect; }
            set { m_Rect = value; }
        }

        /// <summary>The part of the screen the camera draws to, in pixels.</summary>
        public Rect pixelRect => new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height);

        public int pixelWidth => (int)pixelRect.width;

        public int pixelHeight => (int)pixelRect.height;

        public float aspect => pixelRect.height == 0f ? 1f : pixelRect.width / pixelRect.height;

        /// <summary>Half the view's size at the given distance in front of the camera.</summary>
        private Vector2 HalfExtent(float depth)
        {
            float halfHeight = m_Orthographic ? m_OrthographicSize : Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad) * depth;
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        /// <summary>Pixels from the bottom left; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtent(local.z);
            float x = half.x == 0f ? 0f : local.x / half.x;
            float y = half.y == 0f ? 0f : local.y / half.y;
            Rect pixels = pixelRect;
            return new Vector3(pixels.x + (x + 1f) * 0.5f * pixels.width, pixels.y + (y + 1f) * 0.5f * pixels.height, local.z);
        }

        /// <summary>The world point under a screen position, position.z in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtent(position.z);
            Rect pixels = pixelRect;
            float x = (pixels.width == 0f ? 0f : (position.x - pixels.x) / pixels.width * 2f - 1f) * half.x;
            float y = (pixels.height == 0f ? 0f : (position.y - pixels.y) / pixels.height * 2f - 1f) * half.y;
            return transform.position + transform.rotation * new Vector3(x, y, position.z);
        }

        /// <summary>Starts on the near plane under the screen position and points away from the camera (straight ahead when orthographic).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            return new Ray(origin, m_Orthographic ? transform.forward : origin - transform.position);
        }
    }
}
