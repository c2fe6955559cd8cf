// Stand-in for Unity UI's GridLayoutGroup and Unity's RectOffset: while enabled, the grid places its active children in cells.
namespace UnityEngine
{
    /// <summary>Insets of a rectangle's four sides.</summary>
    [System.Serializable]
    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Every frame while enabled, places its active RectTransform children in cells of cellSize,
    /// constraintCount to a row, from the top left inside the padding, spacing apart.
    /// </summary>
    public class GridLayoutGroup : MonoBehaviour
    {
        [SerializeField] private RectOffset m_Padding = new RectOffset();
        [SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_Spacing = Vector2.zero;
        [SerializeField] private int m_ConstraintCount = 2;

        public RectOffset padding
        {
            get { return m_Padding; }
            set { m_Padding = value; }
        }

        public Vector2 cellSize
        {
            get { return m_CellSize; }
            set { m_CellSize = value; }
        }

        public Vector2 spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }

        public int constraintCount
        {
            get { return m_ConstraintCount; }
            set { m_ConstraintCount = Mathf.Max(1, value); }
        }

        private void LateUpdate()
        {
            Rect area = ((RectTransform)transform).rect;
            int perRow = Mathf.Max(1, m_ConstraintCount);
            int index = 0;
            for (int i = 0; i < transform.childCount; i++)
            {
                RectTransform child = transform.GetChild(i) as RectTransform;
                if (child == null || !child.gameObject.activeSelf) continue;
                int column = index % perRow, row = index / perRow;
                index++;
                child.sizeDelta = m_CellSize;
                float x = area.x + m_Padding.left + column * (m_CellSize.x + m_Spacing.x) + m_CellSize.x * child.pivot.x;
                float y = area.y + area.height - m_Padding.top - row * (m_CellSize.y + m_Spacing.y) - m_CellSize.y * (1f - child.pivot.y);
                child.localPosition = new Vector3(x, y, child.localPosition.z);
            }
        }
    }
}
