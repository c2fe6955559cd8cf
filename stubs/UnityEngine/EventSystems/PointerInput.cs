// The host's pointer for the event-system stand-in: taps and drags on named objects, one step a frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    internal static class PointerInput
    {
        private const int DragFrames = 8;

        private static bool Deliverable(GameObject target) => EventSystem.current != null && target != null && target.activeInHierarchy;

        /// <summary>Where the object shows on the screen: a UI rectangle's centre, else its position.</summary>
        internal static Vector2 ScreenPoint(GameObject go)
        {
            RectTransform rt = go.transform as RectTransform;
            if (rt == null) return go.transform.position;
            Rect r = UI.Graphic.ScreenRect(rt);
            return new Vector2(r.x + r.width / 2f, r.y + r.height / 2f);
        }

        /// <summary>
        /// A graphic that takes raycasts and lies over the object's screen point covers it and takes
        /// the tap when it is a later sibling or on a canvas of a higher sorting order, as those draw
        /// on top; else the object itself.
        /// </summary>
        private static GameObject Uncovered(GameObject target, Vector2 position)
        {
            Transform parent = target.transform.parent;
            if (parent == null) return target;
            List<RaycastResult> hits = new List<RaycastResult>();
            EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = position }, hits);
            int index = parent.m_Children.IndexOf(target.transform);
            return hits.Select(h => h.gameObject).FirstOrDefault(g => (g.transform.parent == parent && parent.m_Children.IndexOf(g.transform) > index) || SortingOrder(g) > SortingOrder(target)) ?? target;
        }

        private static int SortingOrder(GameObject go) => go.GetComponentInParent<Canvas>()?.sortingOrder ?? 0;

        /// <summary>Pointer down in the next frame; up and click in the one after.</summary>
        internal static void Tap(GameObject target)
        {
            Host.Post(() =>
            {
                if (!Deliverable(target)) return;
                PointerEventData data = new PointerEventData(EventSystem.current) { position = ScreenPoint(target) };
                target = Uncovered(target, data.position);
                data.pressPosition = data.position;
                EventSystem.Execute<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown(d));
                Host.Post(() =>
                {
                    if (target == null) return;
                    EventSystem.Execute<IPointerUpHandler>(target, data, (h, d) => h.OnPointerUp(d));
                    if (Deliverable(target)) EventSystem.Execute<IPointerClickHandler>(target, data, (h, d) => h.OnPointerClick(d));
                });
            });
        }

        /// <summary>Down and begin-drag on source, a few frames of drag towards target's screen point, then end-drag and up there.</summary>
        internal static void Drag(GameObject source, GameObject target)
        {
            Host.Post(() =>
            {
                if (!Deliverable(source)) return;
                Vector2 from = ScreenPoint(source), to = ScreenPoint(target);
                PointerEventData data = new PointerEventData(EventSystem.current) { position = from, pressPosition = from };
                EventSystem.Execute<IPointerDownHandler>(source, data, (h, d) => h.OnPointerDown(d));
                EventSystem.Execute<IBeginDragHandler>(source, data, (h, d) => h.OnBeginDrag(d));
                DragStep(source, data, from, to, 1);
            });
        }

        private static void DragStep(GameObject source, PointerEventData data, Vector2 from, Vector2 to, int step)
        {
            Host.Post(() =>
            {
                if (source == null) return;
                Vector2 next = Vector2.Lerp(from, to, (float)step / DragFrames);
                data.delta = next - data.position;
                data.position = next;
                if (step <= DragFrames)
                {
                    EventSystem.Execute<IDragHandler>(source, data, (h, d) => h.OnDrag(d));
                    DragStep(source, data, from, to, step + 1);
                    return;
                }
                EventSystem.Execute<IEndDragHandler>(source, data, (h, d) => h.OnEndDrag(d));
                EventSystem.Execute<IPointerUpHandler>(source, data, (h, d) => h.OnPointerUp(d));
            });
        }
    }
}
