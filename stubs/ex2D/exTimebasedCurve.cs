// Stand-in for ex2D's time-based curves (exTimebasedCurveInfo, exTimebasedCurve, exEase; the ex2D
// library is not in the project). A curve asset says how a value runs over a ratio 0..1: an ease
// function or an AnimationCurve. A running curve is started with a direction and a duration, and
// Step() gives the value for the time since Start (or Step(ratio) for a given ratio); past the end it
// stays at the end, and IsTimeUp() tells that the time has run out.
using UnityEngine;

public static class exEase
{
    public delegate float easeCallback(float _t);

    public enum Type
    {
        Linear,
        QuadIn,
        QuadOut,
        QuadInOut
    }

    public static easeCallback TypeToFunction(Type _type)
    {
        switch (_type)
        {
            case Type.QuadIn: return QuadIn;
            case Type.QuadOut: return QuadOut;
            case Type.QuadInOut: return QuadInOut;
            default: return Linear;
        }
    }

    public static float Linear(float _t) { return _t; }

    public static float QuadIn(float _t) { return _t * _t; }

    public static float QuadOut(float _t) { return -_t * (_t - 2f); }

    public static float QuadInOut(float _t)
    {
        _t *= 2f;
        if (_t < 1f) return 0.5f * _t * _t;
        _t -= 1f;
        return -0.5f * (_t * (_t - 2f) - 1f);
    }
}

/// <summary>A curve asset (loaded from Resources "Curves/...").</summary>
public class exTimebasedCurveInfo : ScriptableObject
{
    /// <summary>Seconds the curve runs when Start gives no duration.</summary>
    public float length = 1f;
    public bool useRealTime = false;
    public bool useEaseCurve = true;
    public exEase.Type easeCurveType = exEase.Type.Linear;
    public AnimationCurve animationCurve;
}

public class exTimebasedCurve
{
    public exTimebasedCurveInfo data;

    float startTime;
    float duration = 1f;
    bool forward = true;

    float Now
    {
        get { return data != null && data.useRealTime ? Time.realtimeSinceStartup : Time.time; }
    }

    /// <summary>Starts the run now; a duration of 0 or less takes the asset's length. Backward runs the curve from its end.</summary>
    public void Start(bool _forward = true, float _duration = -1f)
    {
        forward = _forward;
        duration = _duration > 0f ? _duration : (data != null ? data.length : 1f);
        startTime = Now;
    }

    public float Step()
    {
        float t = duration > 0f ? (Now - startTime) / duration : 1f;
        return Step(t);
    }

    /// <summary>The curve's value at the ratio (clamped to 0..1) of the run.</summary>
    public float Step(float _ratio)
    {
        float t = Mathf.Clamp01(_ratio);
        if (!forward) t = 1f - t;
        if (data == null) return t;
        if (data.useEaseCurve || data.animationCurve == null) return exEase.TypeToFunction(data.easeCurveType)(t);
        return data.animationCurve.Evaluate(t);
    }

    public bool IsTimeUp()
    {
        return Now - startTime >= duration;
    }
}
