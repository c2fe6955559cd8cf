// Stand-in for the FingerGestures plug-in's recognizers: finger motions the host gives become tap, drag (also along a drawn shape) and pinch gestures, one step a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Raises each recognised gesture on OnGestureEvent; meanwhile the fingers are the engine's touches.
/// A continuous gesture starts with the first step of the motion, updates with each further step
/// and ends when the fingers lift.
/// </summary>
internal static class FingerGestures
{
    private const int MoveFrames = 8;

    private const int SegmentFrames = 4;

    static FingerGestures()
    {
        Host.ResetStatics += () => OnGestureEvent = null;
    }

    internal static event Action<Gesture> OnGestureEvent;

    /// <summary>The finger goes down in the next frame and lifts in the one after, where the tap is recognised.</summary>
    internal static void Tap(Vector2 position)
    {
        Host.Post(() =>
        {
            Input.SetTouches(position);
            Host.Post(() =>
            {
                Input.SetTouches();
                OnGestureEvent?.Invoke(new TapGesture { Position = position, State = GestureRecognitionState.Ended });
            });
        });
    }

    /// <summary>One finger from one screen point to another; DeltaMove is each step's move.</summary>
    internal static void Drag(Vector2 from, Vector2 to)
    {
        DragGesture drag = new DragGesture { StartPosition = from };
        Move(new[] { from }, new[] { to }, drag, DragUpdate(drag));
    }

    /// <summary>
    /// One finger along a shape's points, fitted into the middle half of the screen's smaller side,
    /// a few steps a segment; DeltaMove is each step's move.
    /// </summary>
    internal static void Draw(IList<Vector2> shape)
    {
        float minX = shape.Min(p => p.x), minY = shape.Min(p => p.y);
        float size = Mathf.Max(shape.Max(p => p.x) - minX, shape.Max(p => p.y) - minY);
        float side = Mathf.Min(Screen.width, Screen.height) * 0.5f;
        Vector2 corner = new Vector2(Screen.width - side, Screen.height - side) * 0.5f;
        Vector2[] path = shape.Select(p => corner + new Vector2(p.x - minX, p.y - minY) * (side / size)).ToArray();
        Vector2[][] steps = Enumerable.Range(0, (path.Length - 1) * SegmentFrames)
            .Select(s => new[] { Vector2.Lerp(path[s / SegmentFrames], path[s / SegmentFrames + 1], (float)(s % SegmentFrames + 1) / SegmentFrames) })
            .ToArray();
        DragGesture drag = new DragGesture { StartPosition = path[0] };
        Move(new[] { path[0] }, steps, drag, DragUpdate(drag));
    }

    private static Action<Vector2[], Vector2[]> DragUpdate(DragGesture drag)
    {
        return (last, now) =>
        {
            drag.Position = now[0];
            drag.DeltaMove = now[0] - last[0];
        };
    }

    /// <summary>Two fingers about the screen's centre, a quarter of its width apart, to factor times that gap; Delta is each step's change of the gap.</summary>
    internal static void Pinch(float factor)
    {
        Vector2 centre = new Vector2(Screen.width, Screen.height) * 0.5f;
        Vector2 half = new Vector2(Screen.width / 8f, 0f);
        PinchGesture pinch = new PinchGesture { StartPosition = centre, Position = centre };
        Move(new[] { centre - half, centre + half }, new[] { centre - half * factor, centre + half * factor }, pinch, (last, now) =>
        {
            pinch.Delta = Vector2.Distance(now[0], now[1]) - Vector2.Distance(last[0], last[1]);
        });
    }

    /// <summary>Fingers down at from in the next frame, then one step a frame towards to, then up.</summary>
    private static void Move(Vector2[] from, Vector2[] to, ContinuousGesture gesture, Action<Vector2[], Vector2[]> update)
    {
        Vector2[][] steps = Enumerable.Range(1, MoveFrames)
            .Select(step => from.Select((p, i) => Vector2.Lerp(p, to[i], (float)step / MoveFrames)).ToArray())
            .ToArray();
        Move(from, steps, gesture, update);
    }

    /// <summary>Fingers down at from in the next frame, then at each step's points a frame, then up.</summary>
    private static void Move(Vector2[] from, Vector2[][] steps, ContinuousGesture gesture, Action<Vector2[], Vector2[]> update)
    {
        Host.Post(() =>
        {
            Input.SetTouches(from);
            Step(steps, gesture, update, from, 0);
        });
    }

    private static void Step(Vector2[][] steps, ContinuousGesture gesture, Action<Vector2[], Vector2[]> update, Vector2[] last, int step)
    {
        Host.Post(() =>
        {
            bool up = step >= steps.Length;
            Vector2[] now = up ? last : steps[step];
            Input.SetTouches(up ? new Vector2[0] : now);
            gesture.State = up ? GestureRecognitionState.Ended : step == 0 ? GestureRecognitionState.Started : GestureRecognitionState.InProgress;
            update(last, now);
            OnGestureEvent?.Invoke(gesture);
            if (!up) Step(steps, gesture, update, now, step + 1);
        });
    }
}
