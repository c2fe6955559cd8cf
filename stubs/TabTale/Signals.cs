// Stand-in for the publisher framework's signals the game injects; the gesture signals carry the gestures FingerGestures recognises.
using strange.extensions.signal.impl;

namespace TabTale
{
    /// <summary>Starts the SDK session; the plain SDK stand-in only logs it.</summary>
    public class PsdkSessionStartSignal : Signal
    {
        public PsdkSessionStartSignal()
        {
            AddListener(() => UnityEngine.Host.Output("[psdk] session started"));
        }
    }
}

namespace TabTale
{
    /// <summary>Dispatches each gesture of its type that the FingerGestures stand-in recognises.</summary>
    public class GestureSignal<T> : Signal<T> where T : Gesture
    {
        public GestureSignal()
        {
            FingerGestures.OnGestureEvent += gesture =>
            {
                if (gesture is T typed) Dispatch(typed);
            };
        }
    }

    public class TapGestureSignal : GestureSignal<TapGesture>
    {
    }

    public class DragGestureSignal : GestureSignal<DragGesture>
    {
    }

    public class SwipeGestureSignal : Signal<SwipeGesture>
    {
    }

    public class PinchGestureSignal : GestureSignal<PinchGesture>
    {
    }

    public class TwoFingerDragGestureSignal : Signal<DragGesture>
    {
    }

    public class TwistGestureSignal : Signal<TwistGesture>
    {
    }

    public class DownEventSignal : Signal<FingerDownEvent>
    {
    }

    public class UpEventSignal : Signal<FingerUpEvent>
    {
    }
}

namespace TabTale
{
    /// <summary>Stand-in for the SDK's command that asks for a local notification: notifications are a plain stand-in, nothing is scheduled.</summary>
    public class RequestGeneralLocalNotificationCommand
    {
    }
}
