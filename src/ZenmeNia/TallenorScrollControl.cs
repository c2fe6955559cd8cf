namespace ZenmeNia
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// A scroll list whose content is a grid of items: it clears the items, sizes the grid to hold
    /// them and turns the grid's layout on or off.
    /// </summary>
    public class TallenorScrollControl : MonoBehaviour
    {
        [SerializeField] private ScrollRect m_ScrollRect;
        [SerializeField] private GridLayoutGroup m_GridGroup;

        public ScrollRect ScrollRect => m_ScrollRect;

        public GridLayoutGroup GridGroup => m_GridGroup;

        /// <summary>Destroys every item in the grid; as with any Destroy, they go at the end of the frame.</summary>
        public void Clear()
        {
            m_GridGroup.transform.RemoveAllChildren();
        }

        /// <summary>
        /// Sets the grid's height to hold its active items: rows of constraintCount cells, with the
        /// spacing between rows and the top and bottom padding.
        /// </summary>
        public void InitSize()
        {
            Transform grid = m_GridGroup.transform;
            int count = 0;
            for (int i = 0; i < grid.childCount; i++)
            {
                if (grid.GetChild(i).gameObject.activeSelf)
                {
                    count++;
                }
            }
            int perRow = Mathf.Max(1, m_GridGroup.constraintCount);
            int rows = (count + perRow - 1) / perRow;
            float height = m_GridGroup.padding.top + m_GridGroup.padding.bottom + rows * m_GridGroup.cellSize.y + Mathf.Max(0, rows - 1) * m_GridGroup.spacing.y;
            m_GridGroup.GetComponent<RectTransform>().SetHeight(height);
        }

        /// <summary>Turns the grid's layout on (it places the items every frame) or off (items stay where they are).</summary>
        public void SetGridEnable(bool enable)
        {
            m_GridGroup.enabled = enable;
        }
    }
}
