// Stand-in for Unity UI's ScrollRect: a drag moves the content; let go, content out of view springs back.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A drag moves the content along the enabled axes, screen pixels taken as world units. While not
    /// dragged, content out of the scroll rect's own rectangle springs back: content longer than the
    /// view until it covers the view, shorter content until its top (left, horizontally) edge meets
    /// the view's.
    /// </summary>
    public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>Unity's default elasticity: about the time the spring takes to cover most of the way.</summary>
        private const float Elasticity = 0.1f;

        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;

        private bool m_Dragging;

        public void OnBeginDrag(PointerEventData eventData)
        {
            m_Dragging = isActiveAndEnabled && content != null;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging) return;
            content.position += new Vector3(horizontal ? eventData.delta.x : 0f, vertical ? eventData.delta.y : 0f, 0f);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }

        private void OnDisable()
        {
            m_Dragging = false;
        }

        private void LateUpdate()
        {
            RectTransform view = (RectTransform)transform;
            if (m_Dragging || content == null) return;
            Rect v = view.rect;
            Rect c = content.rect;
            Vector3 min = view.InverseTransformPoint(content.TransformPoint(new Vector3(c.x, c.y, 0f)));
            Vector3 max = view.InverseTransformPoint(content.TransformPoint(new Vector3(c.x + c.width, c.y + c.height, 0f)));
            Vector3 offset = new Vector3(
                horizontal ? Offset(min.x, max.x, v.x, v.x + v.width, true) : 0f,
                vertical ? Offset(min.y, max.y, v.y, v.y + v.height, false) : 0f,
                0f);
            if (offset == Vector3.zero) return;
            float share = offset.magnitude < 0.5f ? 1f : Mathf.Min(1f, Host.FrameTime / Elasticity);
            content.position += view.TransformVector(offset * share);
        }

        /// <summary>How far content spanning min..max along one axis must move to sit right in the view viewMin..viewMax.</summary>
        private static float Offset(float min, float max, float viewMin, float viewMax, bool alignMin)
        {
            if (max - min <= viewMax - viewMin) return alignMin ? viewMin - min : viewMax - max;
            if (min > viewMin) return viewMin - min;
            if (max < viewMax) return viewMax - max;
            return 0f;
        }
    }
}
