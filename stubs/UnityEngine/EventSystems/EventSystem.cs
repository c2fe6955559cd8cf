// Stand-in for Unity's event system: pointer clicks and drags go to the handlers of the object the host names.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public Vector2 pressPosition { get; set; }

        public void Reset()
        {
            position = delta = pressPosition = Vector2.zero;
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    /// <summary>The newest enabled event system is current; while none is enabled, no pointer event is delivered.</summary>
    public class EventSystem : MonoBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        public static EventSystem current => s_Systems.LastOrDefault(s => s != null && s.isActiveAndEnabled);

        private void OnEnable()
        {
            s_Systems.Add(this);
        }

        private void OnDisable()
        {
            s_Systems.Remove(this);
        }

        /// <summary>Active graphics that take raycasts and whose screen rectangle holds the position, topmost first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            foreach (UI.Graphic graphic in Host.ActiveObjects.SelectMany(g => g.GetComponents<UI.Graphic>()).Reverse())
            {
                if (graphic.enabled && graphic.raycastTarget && UI.Graphic.ScreenRect(graphic.rectTransform).Contains(eventData.position))
                {
                    raycastResults.Add(new RaycastResult { gameObject = graphic.gameObject });
                }
            }
        }

        /// <summary>Whether the finger with this id is on the screen over a graphic that takes raycasts.</summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            List<RaycastResult> results = new List<RaycastResult>();
            foreach (Touch touch in Input.s_Touches.Where(t => t.fingerId == pointerId))
            {
                RaycastAll(new PointerEventData(this) { position = touch.m_Position }, results);
            }
            return results.Count > 0;
        }

        /// <summary>The mouse pointer (id -1), which a phone does not have.</summary>
        public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);

        /// <summary>Sends an event to the nearest object at or above target that handles it.</summary>
        internal static bool Execute<T>(GameObject target, PointerEventData data, System.Action<T, PointerEventData> send) where T : IEventSystemHandler
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                T[] handlers = t.gameObject.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
                if (handlers.Length == 0) continue;
                foreach (T handler in handlers) send(handler, data);
                return true;
            }
            return false;
        }
    }
}
