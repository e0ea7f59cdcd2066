/*
 * Holds one tween's endpoints, timing and callbacks. Evaluate maps elapsed time to 0..1, reshapes
 * it with the ease curve, and lerps from toward to.
 */
using System;
using UnityEngine;

//one running tween of TweenLiteUtils: a value from -> to over a time, eased.
public class TweenLiteDesc
{
    public enum EaseType
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
    }

    public Vector3 from;
    public Vector3 to;
    public float duration;
    public float elapsed;
    public EaseType ease;
    public Action<Vector3> onUpdate;
    public Action onFinished;

    public bool isFinished { get { return elapsed >= duration; } }

    public Vector3 Evaluate()
    {
        // A zero or negative duration jumps straight to the end value and avoids dividing by zero.
        float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1f;
        switch (ease)
        {
            case EaseType.EaseIn: t = t * t; break;
            case EaseType.EaseOut: t = 1f - (1f - t) * (1f - t); break;
            // The two halves meet at t = 0.5, where both give 0.5.
            case EaseType.EaseInOut: t = t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t); break;
        }
        return Vector3.Lerp(from, to, t);
    }
}
