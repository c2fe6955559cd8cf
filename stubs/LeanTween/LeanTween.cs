// Stand-in for the LeanTween tweening library: tweens run on the engine loop, from a hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>Ease curves, as setEase and the setEase* shortcuts name them.</summary>
public enum LeanTweenType
{
    linear,
    easeOutQuad,
    easeInOutQuad,
    easeInQuart,
    easeOutQuart,
    easeInSine,
    easeOutSine,
    easeInOutSine,
    easeOutExpo,
    easeInBack,
    easeOutBack,
    easeInOutBack,
}

/// <summary>
/// Starts tweens. A tween reads its start value when it starts (after any delay) and is advanced
/// every frame by a hidden runner object; a tween whose object is destroyed is dropped silently.
/// </summary>
public static class LeanTween
{
    /// <summary>Curve samples per spline or Bezier segment, for moving at an even speed.</summary>
    private const int SamplesPerSegment = 32;

    private static readonly List<LTDescr> s_Tweens = new List<LTDescr>();
    private static GameObject s_Runner;

    #region Transform tweens

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return TweenVector(gameObject, t => t.localScale, (t, v) => t.localScale = v, to, time);
    }

    /// <summary>Moves to a world position.</summary>
    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return TweenVector(gameObject, t => t.position, (t, v) => t.position = v, to, time);
    }

    /// <summary>Moves a UI rect's anchored position, which in the engine stand-in is its local position.</summary>
    public static LTDescr move(RectTransform rectTransform, Vector3 to, float time)
    {
        return TweenVector(rectTransform.gameObject, t => t.localPosition, (t, v) => t.localPosition = v, to, time);
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        return TweenVector(gameObject, t => t.localPosition, (t, v) => t.localPosition = v, to, time);
    }

    /// <summary>
    /// Moves the local position along Bezier curves at an even speed. The points come in fours:
    /// start, end control, start control, end.
    /// </summary>
    public static LTDescr moveLocal(GameObject gameObject, Vector3[] path, float time)
    {
        if (path.Length < 4) throw new ArgumentException("A Bezier path needs at least four points.", nameof(path));
        int curves = path.Length / 4;
        Vector3[] points = (Vector3[])path.Clone();
        Func<float, Vector3> at = EvenSpeed(u =>
        {
            int c = Math.Min((int)(u * curves), curves - 1);
            return Bezier(points[4 * c], points[4 * c + 2], points[4 * c + 1], points[4 * c + 3], u * curves - c);
        }, curves);
        return TweenPath(gameObject, at, false, time);
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        return MoveLocalAxis(gameObject, 0, to, time);
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        return MoveLocalAxis(gameObject, 1, to, time);
    }

    public static LTDescr moveLocalZ(GameObject gameObject, float to, float time)
    {
        return MoveLocalAxis(gameObject, 2, to, time);
    }

    /// <summary>
    /// Moves the world position along a Catmull-Rom spline at an even speed. The first and last
    /// points only shape the ends; the object passes through all the others.
    /// </summary>
    public static LTDescr moveSpline(GameObject gameObject, Vector3[] path, float time)
    {
        if (path.Length < 4) throw new ArgumentException("A spline path needs at least four points.", nameof(path));
        int segments = path.Length - 3;
        Vector3[] points = (Vector3[])path.Clone();
        Func<float, Vector3> at = EvenSpeed(u =>
        {
            int i = Math.Min((int)(u * segments), segments - 1);
            return CatmullRom(points[i], points[i + 1], points[i + 2], points[i + 3], u * segments - i);
        }, segments);
        return TweenPath(gameObject, at, true, time);
    }

    /// <summary>Turns the world Euler angles to the given ones, each axis the shorter way round.</summary>
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        return TweenAngles(gameObject, t => t.eulerAngles, (t, v) => t.eulerAngles = v, to, time);
    }

    /// <summary>Turns the local Euler angles to the given ones, each axis the shorter way round.</summary>
    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        return TweenAngles(gameObject, t => t.localEulerAngles, (t, v) => t.localEulerAngles = v, to, time);
    }

    /// <summary>Turns the world Euler angle about x, the shorter way round; the other angles keep whatever they are.</summary>
    public static LTDescr rotateX(GameObject gameObject, float to, float time)
    {
        return RotateAxis(gameObject, 0, to, time);
    }

    public static LTDescr rotateY(GameObject gameObject, float to, float time)
    {
        return RotateAxis(gameObject, 1, to, time);
    }

    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        return RotateAxis(gameObject, 2, to, time);
    }

    #endregion

    #region Value, UI and delayed calls

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(gameObject, gameObject, time, () => k => callOnUpdate(Lerp(from, to, k)));
    }

    public static LTDescr value(GameObject gameObject, Action<Vector2> callOnUpdate, Vector2 from, Vector2 to, float time)
    {
        return Add(gameObject, gameObject, time, () => k => callOnUpdate(from * (1f - k) + to * k));
    }

    public static LTDescr value(GameObject gameObject, Action<Color> callOnUpdate, Color from, Color to, float time)
    {
        return Add(gameObject, gameObject, time, () => k => callOnUpdate(Lerp(from, to, k)));
    }

    /// <summary>A colour tween whose value reaches the game through setOnUpdateColor.</summary>
    public static LTDescr value(GameObject gameObject, Color from, Color to, float time)
    {
        LTDescr tween = null;
        tween = Add(gameObject, gameObject, time, () => k => tween.UpdateColor(Lerp(from, to, k)));
        return tween;
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        return Add(canvasGroup.gameObject, canvasGroup, time, () =>
        {
            float from = canvasGroup.alpha;
            return k => canvasGroup.alpha = Lerp(from, to, k);
        });
    }

    /// <summary>Tints the UI graphic (Image, Text) on the rect's object; without one the tween only takes its time.</summary>
    public static LTDescr color(RectTransform rectTransform, Color to, float time)
    {
        return Add(rectTransform.gameObject, rectTransform, time, () =>
        {
            Graphic graphic = rectTransform.GetComponent<Graphic>();
            if (graphic == null) return null;
            Color from = graphic.color;
            return k => graphic.color = Lerp(from, to, k);
        });
    }

    /// <summary>Calls back after the delay; tied to no object, so only an engine reset drops it.</summary>
    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Add(null, null, delayTime, null).setOnComplete(callback);
    }

    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
    {
        return Add(gameObject, gameObject, delayTime, null).setOnComplete(callback);
    }

    /// <summary>Calls back with the tween's setOnCompleteParam value.</summary>
    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action<object> callback)
    {
        return Add(gameObject, gameObject, delayTime, null).setOnComplete(callback);
    }

    #endregion

    #region Cancel

    /// <summary>Drops every tween and delayed call on the object, without calling their onComplete.</summary>
    public static void cancel(GameObject gameObject)
    {
        if (gameObject is null) return;
        foreach (LTDescr tween in s_Tweens)
        {
            if (ReferenceEquals(tween.m_Owner, gameObject)) tween.m_Done = true;
        }
        s_Tweens.RemoveAll(t => t.m_Done);
    }

    public static void cancel(RectTransform rectTransform)
    {
        if (!(rectTransform is null)) cancel(rectTransform.gameObject);
    }

    #endregion

    #region Tween building

    /// <summary>
    /// Registers a tween; start runs when the tween starts and returns what applies an eased
    /// ratio (0 to 1, beyond with back easing), or null for a tween that only takes its time.
    /// </summary>
    private static LTDescr Add(GameObject owner, Object target, float time, Func<Action<float>> start)
    {
        if (s_Runner == null)
        {
            // No runner yet, or the engine was reset: whatever is left belongs to the old engine.
            s_Tweens.Clear();
            s_Runner = new GameObject("~LeanTween");
            s_Runner.AddComponent<Runner>();
            Object.DontDestroyOnLoad(s_Runner);
        }
        LTDescr tween = new LTDescr(owner, target, time, start);
        s_Tweens.Add(tween);
        return tween;
    }

    private static LTDescr TweenVector(GameObject gameObject, Func<Transform, Vector3> get, Action<Transform, Vector3> set, Vector3 to, float time)
    {
        return Add(gameObject, gameObject, time, () =>
        {
            Transform t = gameObject.transform;
            Vector3 from = get(t);
            return k => set(t, from * (1f - k) + to * k);
        });
    }

    private static LTDescr TweenAngles(GameObject gameObject, Func<Transform, Vector3> get, Action<Transform, Vector3> set, Vector3 to, float time)
    {
        return Add(gameObject, gameObject, time, () =>
        {
            Transform t = gameObject.transform;
            Vector3 from = get(t);
            Vector3 end = from + new Vector3(Turn(from.x, to.x), Turn(from.y, to.y), Turn(from.z, to.z));
            return k => set(t, from * (1f - k) + end * k);
        });
    }

    /// <summary>Only one world Euler angle turns, so tweens on different axes combine.</summary>
    private static LTDescr RotateAxis(GameObject gameObject, int axis, float to, float time)
    {
        return Add(gameObject, gameObject, time, () =>
        {
            Transform t = gameObject.transform;
            float from = Axis(t.eulerAngles, axis);
            float end = from + Turn(from, to);
            return k => t.eulerAngles = WithAxis(t.eulerAngles, axis, Lerp(from, end, k));
        });
    }

    /// <summary>Only one axis of the local position moves, so tweens on different axes combine.</summary>
    private static LTDescr MoveLocalAxis(GameObject gameObject, int axis, float to, float time)
    {
        return Add(gameObject, gameObject, time, () =>
        {
            Transform t = gameObject.transform;
            float from = Axis(t.localPosition, axis);
            return k => t.localPosition = WithAxis(t.localPosition, axis, Lerp(from, to, k));
        });
    }

    private static LTDescr TweenPath(GameObject gameObject, Func<float, Vector3> at, bool world, float time)
    {
        return Add(gameObject, gameObject, time, () =>
        {
            Transform t = gameObject.transform;
            return k =>
            {
                if (world) t.position = at(k);
                else t.localPosition = at(k);
            };
        });
    }

    /// <summary>
    /// Samples a curve over 0..1 and returns the point at a fraction of its length, so that the
    /// object moves at an even speed; fractions beyond the ends continue along the end pieces.
    /// </summary>
    private static Func<float, Vector3> EvenSpeed(Func<float, Vector3> curve, int segments)
    {
        int count = segments * SamplesPerSegment;
        Vector3[] points = new Vector3[count + 1];
        float[] lengths = new float[count + 1];
        for (int i = 0; i <= count; i++)
        {
            points[i] = curve((float)i / count);
            if (i > 0) lengths[i] = lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]);
        }
        return k =>
        {
            float distance = k * lengths[count];
            int i = 0;
            while (i < count - 1 && lengths[i + 1] < distance) i++;
            float piece = lengths[i + 1] - lengths[i];
            float u = piece > 0f ? (distance - lengths[i]) / piece : 0f;
            return points[i] * (1f - u) + points[i + 1] * u;
        };
    }

    private static Vector3 Bezier(Vector3 start, Vector3 startControl, Vector3 endControl, Vector3 end, float t)
    {
        float u = 1f - t;
        return start * (u * u * u) + startControl * (3f * u * u * t) + endControl * (3f * u * t * t) + end * (t * t * t);
    }

    /// <summary>The uniform Catmull-Rom curve from p1 to p2, shaped by p0 and p3.</summary>
    private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
    }

    #endregion

    #region Small maths

    private static float Lerp(float from, float to, float k)
    {
        return from * (1f - k) + to * k;
    }

    private static Color Lerp(Color from, Color to, float k)
    {
        return new Color(Lerp(from.r, to.r, k), Lerp(from.g, to.g, k), Lerp(from.b, to.b, k), Lerp(from.a, to.a, k));
    }

    /// <summary>The shorter turn from one angle to another, in degrees; a half turn goes the positive way.</summary>
    private static float Turn(float from, float to)
    {
        float turn = ((to - from) % 360f + 360f) % 360f;
        return turn > 180.001f ? turn - 360f : turn;
    }

    private static float Axis(Vector3 v, int axis)
    {
        return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
    }

    private static Vector3 WithAxis(Vector3 v, int axis, float value)
    {
        if (axis == 0) v.x = value;
        else if (axis == 1) v.y = value;
        else v.z = value;
        return v;
    }

    #endregion

    /// <summary>The hidden behaviour whose Update advances every tween by the frame's time.</summary>
    private sealed class Runner : MonoBehaviour
    {
        private float m_LastUnscaledTime;

        private void Awake()
        {
            m_LastUnscaledTime = Time.unscaledTime;
        }

        private void Update()
        {
            float unscaledDeltaTime = Time.unscaledTime - m_LastUnscaledTime;
            m_LastUnscaledTime = Time.unscaledTime;
            foreach (LTDescr tween in s_Tweens.ToArray()) tween.Advance(Time.deltaTime, unscaledDeltaTime);
            s_Tweens.RemoveAll(t => t.m_Done);
        }
    }
}
