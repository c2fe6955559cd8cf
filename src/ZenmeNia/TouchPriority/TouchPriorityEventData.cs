/*
 * Gives TouchPriorityControl one non-generic handle per touch type, so listener containers with
 * different payload types share one dictionary. The generic subclass holds a typed event and
 * forwards only payloads of its type. It can also send an end to its listeners when a
 * higher-priority touch cancels a continuous gesture.
 */
using System;

namespace ZenmeNia.TouchPriority
{
    public abstract class TouchPriorityEventData
    {
        protected TouchPriorityEventData(PriorityTouchType touchType)
        {
            TouchType = touchType;
        }

        public PriorityTouchType TouchType { get; private set; }

        public abstract bool HasListener { get; }

        public abstract void ProcessTouch(object touchData);

        public abstract void CancelTouchProcess();
    }

    public class TouchPriorityGenericEventData<T> : TouchPriorityEventData where T : class, new()
    {
        public TouchPriorityGenericEventData(PriorityTouchType touchType) : base(touchType)
        {
        }

        public event Action<T> OnTouch;

        public override bool HasListener
        {
            get { return OnTouch != null && OnTouch.GetInvocationList().Length > 0; }
        }

        public override void ProcessTouch(object touchData)
        {
            if (OnTouch == null)
            {
                return;
            }
            
            // A payload of another type is dropped without notice.
            if (touchData is T typedTouchData)
            {
                // Invoke generic callback.
                OnTouch.Invoke(typedTouchData);
            }
        }

        /// <summary>
        /// Only continuous gestures get a cancel notice. T must derive from ContinuousGesture,
        /// because IsSubclassOf is false for ContinuousGesture itself, and any other T gets
        /// nothing.
        /// </summary>
        public override void CancelTouchProcess()
        {
            // Gesture Lifecycle Phase = Ended.
            if (!typeof(T).IsSubclassOf(typeof(ContinuousGesture)))
            {
                return;
            }

            // The synthetic gesture is a new default instance, so listeners receive only its Ended
            // state and none of the cancelled gesture's positions or data.
            var typedTouchData = new T();
            var typedGesture = typedTouchData as ContinuousGesture;

            if (typedGesture == null)
            {
                return;
            }

            typedGesture.State = GestureRecognitionState.Ended;
            ProcessTouch(typedGesture);
        }
    }
}
