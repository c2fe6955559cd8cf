// Stand-in for Unity's renderers and materials: they hold their values; nothing is drawn.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
        [SerializeField]
        private Material m_Material;

        /// <summary>The renderer's own material, made on first use as Unity does.</summary>
        public Material material
        {
            get { return m_Material ?? (m_Material = new Material()); }
            set { m_Material = value; }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }
}
