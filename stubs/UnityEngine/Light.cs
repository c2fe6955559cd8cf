// Stand-in for Unity's Light: it keeps the layers it lights; nothing is lit.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        [SerializeField]
        private int m_CullingMask = -1;

        public int cullingMask
        {
            get { return m_CullingMask; }
            set { m_CullingMask = value; }
        }
    }
}
