/*
 * Drag handle for a sticker item. Pressing it selects the item. A drag start records how far the
 * touch is from the dragged transform's screen position. Without the limit flag, later moves place
 * the dragged transform under the pointer minus that offset. With the limit flag, this object's
 * own local position follows the pointer but is held within 100 units of its parent's origin.
 * Ending the drag clears the drag flag so later move events are ignored.
 */
using ZenmeNia;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game
{
    public class ContestStickerOperateDragButton : TallenorUIDragButton
    {
        public ContestStickerOperateItemView item;
        public bool isLimitRect;

        private Vector3 m_TouchStartPos;
        private Vector3 m_TempPos;
        private Vector3 m_offSet;
        private Vector3 m_TargetTempPos;

       private readonly int MAX_DIS = 100;

        private readonly float OFF_DIS = 50;
        private readonly float MIN_OFF_DIS = 35;
        private readonly float ORIGIN_WH = 70;

        /// <summary>
        /// Setting isSelected on the item deselects the other stickers and shows this one's
        /// handles.
        /// </summary>
        protected override void OnButtonPress(bool press)
        {
            base.OnButtonPress(press);
            if (press)
            {
                if (item != null)
                {
                    item.isSelected = true;
                }
            }
        }

        protected override void OnCCDragStart(PointerEventData eventData)
        {
            base.OnCCDragStart(eventData);

            m_TouchStartPos = eventData.position;
            m_TempPos = CCTool.GetUIToScreenPos(m_DragTrans.position);
            // This is the grab offset in screen space, so the spot that was touched stays under
            // the finger instead of the object snapping to its pivot.
            m_offSet = m_TouchStartPos - m_TempPos;
        }

        protected override void OnCCDragMove(PointerEventData eventData)
        {
            // m_InDrag is cleared in OnCCDragEnd, so moves after release are ignored.
            if (!m_InDrag)
                return;
            if (!isLimitRect)
            {
                m_TargetTempPos = CCTool.GetScreenToUIWorldPos(eventData.position - new Vector2(m_offSet.x, m_offSet.y));
                m_DragTrans.position = m_TargetTempPos;
                float offDis = OFF_DIS * GetComponent<RectTransform>().sizeDelta.x / ORIGIN_WH;
                offDis = Mathf.Clamp(offDis, MIN_OFF_DIS, offDis);


            }
            else
            {
                var targetPos = CCTool.GetScreenToUIWorldPos(eventData.position);
                Vector3 localPos = transform.parent.InverseTransformPoint(targetPos);
                // Squared lengths are compared to avoid a square root. For example, local (80, 80)
                // has 12800 > 10000, so it is rescaled to about (70.7, 70.7), length 100.
                if (localPos.sqrMagnitude > MAX_DIS * MAX_DIS)
                {
                    localPos = localPos.normalized * MAX_DIS;
                }
                transform.localPosition = localPos;
            }
        }

        protected override void OnCCDragEnd(PointerEventData eventData)
        {
            m_InDrag = false;
        }
    }
}
