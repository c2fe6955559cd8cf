// Stand-in for the FingerGestures plug-in: the gestures and finger events the game receives.
using UnityEngine;

public enum GestureRecognitionState
{
    Ready,
    Started,
    InProgress,
    Ended,
    Failed,
}

public enum ContinuousGesturePhase
{
    None,
    Started,
    Updated,
    Ended,
}

public class Gesture
{
    public Vector2 Position { get; set; }

    public GestureRecognitionState State { get; set; }
}

/// <summary>A gesture recognised in one go, such as a tap.</summary>
public class DiscreteGesture : Gesture
{
}

/// <summary>A gesture that goes on over frames; its phase follows its state.</summary>
public class ContinuousGesture : Gesture
{
    public Vector2 StartPosition { get; set; }

    public ContinuousGesturePhase Phase
    {
        get
        {
            switch (State)
            {
                case GestureRecognitionState.Started: return ContinuousGesturePhase.Started;
                case GestureRecognitionState.InProgress: return ContinuousGesturePhase.Updated;
                case GestureRecognitionState.Ended:
                case GestureRecognitionState.Failed: return ContinuousGesturePhase.Ended;
                default: return ContinuousGesturePhase.None;
            }
        }
    }
}

public class TapGesture : DiscreteGesture
{
}

public class SwipeGesture : DiscreteGesture
{
}

public class DragGesture : ContinuousGesture
{
    /// <summary>How far the finger moved since the last update, in pixels.</summary>
    public Vector2 DeltaMove { get; set; }
}

public class PinchGesture : ContinuousGesture
{
    /// <summary>How much the gap between the fingers changed since the last update, in pixels.</summary>
    public float Delta { get; set; }
}

public class TwistGesture : ContinuousGesture
{
}

public class FingerEvent
{
    public Vector2 Position { get; set; }
}

public class FingerDownEvent : FingerEvent
{
}

public class FingerUpEvent : FingerEvent
{
}
