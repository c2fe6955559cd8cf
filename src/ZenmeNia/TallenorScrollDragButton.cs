namespace ZenmeNia
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    /// <summary>
    /// A drag button in a scroll list. At a drag's first move it chooses: a move along the list's
    /// scroll direction scrolls the list, any other drags the visual out as TallenorUIDragButton does.
    /// Neither ends in a click.
    /// </summary>
    public class TallenorScrollDragButton : TallenorUIDragButton
    {
        private bool m_Choosing;

        /// <summary>The list this press scrolls; null when it does not scroll one.</summary>
        private ScrollRect m_Scrolling;

        public override void OnBeginDrag(PointerEventData eventData)
        {
            m_Choosing = true;
            m_Scrolling = null;
        }

        public override void OnDrag(PointerEventData eventData)
        {
            if (m_Choosing)
            {
                Vector2 move = eventData.position - eventData.pressPosition;
                if (move == Vector2.zero)
                {
                    return;
                }
                m_Choosing = false;
                ScrollRect scrollRect = GetComponentInParent<ScrollRect>();
                bool alongList = scrollRect != null && scrollRect.isActiveAndEnabled
                    && (Mathf.Abs(move.y) >= Mathf.Abs(move.x) ? scrollRect.vertical : scrollRect.horizontal);
                if (alongList)
                {
                    m_Dragged = true;
                    m_Scrolling = scrollRect;
                    m_Scrolling.OnBeginDrag(eventData);
                }
                else
                {
                    base.OnBeginDrag(eventData);
                }
            }
            if (m_Scrolling != null)
            {
                m_Scrolling.OnDrag(eventData);
            }
            else
            {
                base.OnDrag(eventData);
            }
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            if (m_Choosing)
            {
                // The pointer never moved, so neither way began.
                m_Choosing = false;
            }
            else if (m_Scrolling != null)
            {
                m_Scrolling.OnEndDrag(eventData);
            }
            else
            {
                base.OnEndDrag(eventData);
            }
        }
    }
}
