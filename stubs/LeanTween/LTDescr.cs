// Stand-in for LeanTween's LTDescr: one tween, its chained settings and its progress.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// One tween, set up with the chained set* methods. It plays in passes of its time: one pass by
/// default, setRepeat passes, or, ping-ponging, passes that alternate there and back.
/// </summary>
public sealed class LTDescr
{
    /// <summary>The object cancel matches; null for a delayed call tied to no object.</summary>
    internal readonly GameObject m_Owner;
    internal bool m_Done;

    private readonly bool m_Owned;
    private readonly Object m_Target;
    private readonly float m_Time;
    private readonly Func<Action<float>> m_Start;
    private Action<float> m_Apply;
    private bool m_Started;
    private float m_Delay;
    private bool m_IgnoreTimeScale;
    private LeanTweenType m_Ease = LeanTweenType.linear;
    private bool m_PingPong;
    /// <summary>Passes to play; below 0, forever.</summary>
    private int m_Passes = 1;
    private int m_PassesDone;
    private float m_PassTime;
    private bool m_Backward;
    private Action<object> m_OnComplete;
    private object m_OnCompleteParam;
    private Action<Color, object> m_OnUpdateColor;
    private object m_OnUpdateParam;

    internal LTDescr(GameObject owner, Object target, float time, Func<Action<float>> start)
    {
        m_Owner = owner;
        m_Owned = !(owner is null);
        m_Target = target;
        m_Time = time;
        m_Start = start;
    }

    #region Settings

    public LTDescr setEase(LeanTweenType easeType)
    {
        m_Ease = easeType;
        return this;
    }

    public LTDescr setEaseInBack() => setEase(LeanTweenType.easeInBack);

    public LTDescr setEaseInOutBack() => setEase(LeanTweenType.easeInOutBack);

    public LTDescr setEaseInOutQuad() => setEase(LeanTweenType.easeInOutQuad);

    public LTDescr setEaseInOutSine() => setEase(LeanTweenType.easeInOutSine);

    public LTDescr setEaseInQuart() => setEase(LeanTweenType.easeInQuart);

    public LTDescr setEaseInSine() => setEase(LeanTweenType.easeInSine);

    public LTDescr setEaseOutBack() => setEase(LeanTweenType.easeOutBack);

    public LTDescr setEaseOutExpo() => setEase(LeanTweenType.easeOutExpo);

    public LTDescr setEaseOutQuad() => setEase(LeanTweenType.easeOutQuad);

    public LTDescr setEaseOutQuart() => setEase(LeanTweenType.easeOutQuart);

    public LTDescr setEaseOutSine() => setEase(LeanTweenType.easeOutSine);

    /// <summary>Goes there and back forever.</summary>
    public LTDescr setLoopPingPong()
    {
        return setLoopPingPong(0);
    }

    /// <summary>Goes there and back the given number of times; 0 or less, forever.</summary>
    public LTDescr setLoopPingPong(int loops)
    {
        m_PingPong = true;
        m_Passes = loops > 0 ? loops * 2 : -1;
        return this;
    }

    /// <summary>Plays the given number of passes (below 0, forever); ping-ponging, each way is one pass.</summary>
    public LTDescr setRepeat(int repeat)
    {
        m_Passes = repeat;
        return this;
    }

    /// <summary>Waits before starting; the start value is read when the wait is over.</summary>
    public LTDescr setDelay(float delay)
    {
        m_Delay = delay;
        return this;
    }

    /// <summary>True: runs on unscaled time, so it goes on while Time.timeScale is 0.</summary>
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime)
    {
        m_IgnoreTimeScale = useUnScaledTime;
        return this;
    }

    /// <summary>Called once when the last pass ends; never for a tween that loops forever or is cancelled.</summary>
    public LTDescr setOnComplete(Action onComplete)
    {
        m_OnComplete = onComplete == null ? null : (Action<object>)(_ => onComplete());
        return this;
    }

    /// <summary>
    /// Called once when the last pass ends, with the setOnCompleteParam value; a parameter given
    /// here replaces that. (The optional parameter also lets a bare <c>delegate { }</c> resolve to the Action overload.)
    /// </summary>
    public LTDescr setOnComplete(Action<object> onComplete, object onCompleteParam = null)
    {
        m_OnComplete = onComplete;
        if (onCompleteParam != null) m_OnCompleteParam = onCompleteParam;
        return this;
    }

    public LTDescr setOnCompleteParam(object onCompleteParam)
    {
        m_OnCompleteParam = onCompleteParam;
        return this;
    }

    /// <summary>Called every frame with the colour of a LeanTween.value colour tween and the setOnUpdateParam value.</summary>
    public LTDescr setOnUpdateColor(Action<Color, object> onUpdate)
    {
        m_OnUpdateColor = onUpdate;
        return this;
    }

    public LTDescr setOnUpdateParam(object onUpdateParam)
    {
        m_OnUpdateParam = onUpdateParam;
        return this;
    }

    #endregion

    #region Playing

    internal void UpdateColor(Color color)
    {
        m_OnUpdateColor?.Invoke(color, m_OnUpdateParam);
    }

    /// <summary>One frame: the delay, then the current pass; the onComplete call when the last pass ends.</summary>
    internal void Advance(float deltaTime, float unscaledDeltaTime)
    {
        if (m_Done) return;
        if (m_Owned && (m_Owner == null || m_Target == null))
        {
            m_Done = true;
            return;
        }
        float step = m_IgnoreTimeScale ? unscaledDeltaTime : deltaTime;
        if (m_Delay > 0f)
        {
            m_Delay -= step;
            if (m_Delay > 0f) return;
            step = -m_Delay;
        }
        try
        {
            if (!m_Started)
            {
                m_Started = true;
                m_Apply = m_Start?.Invoke();
            }
            m_PassTime += step;
            if (m_PassTime >= m_Time)
            {
                m_PassesDone++;
                if (m_Passes >= 0 && m_PassesDone >= m_Passes)
                {
                    m_Done = true;
                    Apply(1f);
                    m_OnComplete?.Invoke(m_OnCompleteParam);
                    return;
                }
                m_PassTime = m_Time > 0f ? Mathf.Min(m_PassTime - m_Time, m_Time) : 0f;
                if (m_PingPong) m_Backward = !m_Backward;
            }
            Apply(m_Time > 0f ? m_PassTime / m_Time : 1f);
        }
        catch (Exception e)
        {
            m_Done = true;
            Debug.LogException(e);
        }
    }

    /// <summary>Applies a pass's progress; a backward pass plays the forward one in reverse.</summary>
    private void Apply(float progress)
    {
        m_Apply?.Invoke(Ease(m_Ease, m_Backward ? 1f - progress : progress));
    }

    /// <summary>The standard ease curves; both ends are exact.</summary>
    private static float Ease(LeanTweenType ease, float t)
    {
        const float Back = 1.70158f;
        const float InOutBack = Back * 1.525f;
        if (t <= 0f || t >= 1f) return t;
        float u = 1f - t;
        switch (ease)
        {
            case LeanTweenType.easeOutQuad:
                return 1f - u * u;
            case LeanTweenType.easeInOutQuad:
                return t < 0.5f ? 2f * t * t : 1f - 2f * u * u;
            case LeanTweenType.easeInQuart:
                return t * t * t * t;
            case LeanTweenType.easeOutQuart:
                return 1f - u * u * u * u;
            case LeanTweenType.easeInSine:
                return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case LeanTweenType.easeOutSine:
                return Mathf.Sin(t * Mathf.PI / 2f);
            case LeanTweenType.easeInOutSine:
                return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
            case LeanTweenType.easeOutExpo:
                return 1f - (float)Math.Pow(2.0, -10.0 * t);
            case LeanTweenType.easeInBack:
                return t * t * ((Back + 1f) * t - Back);
            case LeanTweenType.easeOutBack:
                return 1f - u * u * ((Back + 1f) * u - Back);
            case LeanTweenType.easeInOutBack:
                if (t < 0.5f) return 2f * t * t * ((InOutBack + 1f) * 2f * t - InOutBack);
                return 1f - 2f * u * u * ((InOutBack + 1f) * 2f * u - InOutBack);
            default:
                return t;
        }
    }

    #endregion
}
