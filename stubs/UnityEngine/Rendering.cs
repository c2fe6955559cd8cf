// Stand-in for Unity's renderers, materials, shaders and meshes: they hold their values; nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Always returns a new shader with the given name, even for a name that no shader has,
            // where Unity's Shader.Find returns null.
            return new Shader { name = name };
        }
    }

    /// <summary>Colours, floats, textures and texture offsets are held per property name.</summary>
    public class Material : Object
    {
        private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        /// <summary>A colour never set is white, as the game's shaders default their tints.</summary>
        public Color GetColor(string name) => m_Colors.TryGetValue(name, out Color value) ? value : Color.white;

        public void SetColor(string name, Color value) => m_Colors[name] = value;

        public float GetFloat(string name) => m_Floats.TryGetValue(name, out float value) ? value : 0f;

        public void SetFloat(string name, float value) => m_Floats[name] = value;

        public Texture GetTexture(string name) => m_Textures.TryGetValue(name, out Texture value) ? value : null;

        public void SetTexture(string name, Texture value) => m_Textures[name] = value;

        public void SetTextureOffset(string name, Vector2 value) => m_Offsets[name] = value;

        internal override Object CloneAsset()
        {
            Material copy = (Material)base.CloneAsset();
            copy.m_Colors = new Dictionary<string, Color>(m_Colors);
            copy.m_Floats = new Dictionary<string, float>(m_Floats);
            copy.m_Textures = new Dictionary<string, Texture>(m_Textures);
            copy.m_Offsets = new Dictionary<string, Vector2>(m_Offsets);
            return copy;
        }
    }

    public class Renderer : Component
    {
        [SerializeField]
        private Material[] m_Materials = { new Material { name = "Default-Material" } };

        /// <summary>Whether the renderer's materials are its own copies yet, made on first use of material(s) as Unity does.</summary>
        private bool m_OwnMaterials;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_Materials.FirstOrDefault(); }
            set { sharedMaterials = new[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return m_Materials.ToArray(); }
            set { m_Materials = value.ToArray(); }
        }

        public Material material
        {
            get { return OwnMaterials().FirstOrDefault(); }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get { return OwnMaterials().ToArray(); }
            set { sharedMaterials = value; }
        }

        private Material[] OwnMaterials()
        {
            if (!m_OwnMaterials) m_Materials = m_Materials.Select(m => m == null ? null : Object.Instantiate(m)).ToArray();
            m_OwnMaterials = true;
            return m_Materials;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        private readonly Dictionary<int, float> m_BlendShapeWeights = new Dictionary<int, float>();

        public bool updateWhenOffscreen { get; set; }

        public float GetBlendShapeWeight(int index) => m_BlendShapeWeights.TryGetValue(index, out float weight) ? weight : 0f;

        public void SetBlendShapeWeight(int index, float value) => m_BlendShapeWeights[index] = value;
    }

    /// <summary>Its points are in world space; its bounds are the box around them.</summary>
    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[0];

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { System.Array.Resize(ref m_Positions, value); }
        }

        public void SetPositions(Vector3[] positions)
        {
            System.Array.Copy(positions, m_Positions, Mathf.Min(positions.Length, m_Positions.Length));
        }

        public Bounds bounds
        {
            get
            {
                Vector3 min = m_Positions.FirstOrDefault();
                Vector3 max = min;
                foreach (Vector3 p in m_Positions)
                {
                    min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                    max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class Mesh : Object
    {
    }

    public class MeshFilter : Component
    {
        /// <summary>
        /// A plain property: reading it never makes a per-filter copy, unlike Unity, whose mesh
        /// getter copies the shared mesh on first access.
        /// </summary>
        public Mesh mesh { get; set; }
    }
}
