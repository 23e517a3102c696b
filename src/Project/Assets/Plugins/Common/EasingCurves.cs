/*
 * Provides easing functions that map progress t, normally from 0 to 1, to an eased value that
 * starts at 0 and ends at 1, in power, sine, back and elastic families. Each public curve fixes
 * its parameters and calls an internal core function: powers 2 to 5 for the Quadratic to Quintic
 * curves, overshoot 1.7 for Back, and amplitude 1 with period 0.3 for Elastic. In variants speed
 * up from the start, Out variants slow down into the end, and InOut variants run the In shape over
 * the first half and the Out shape over the second.
 */
using UnityEngine;

/// <summary>
/// イージングカーブの種類
/// </summary>
public static class EasingCurves
{
    public static float Linear(float t)
    {
        return t;
    }

    public static float QuadraticIn(float t)
    {
        return PowerIn(t, 2f);
    }

    public static float QuadraticOut(float t)
    {
        return PowerOut(t, 2f);
    }

    public static float QuadraticInOut(float t)
    {
        return PowerInOut(t, 2f);
    }

    public static float CubicIn(float t)
    {
        return PowerIn(t, 3f);
    }

    public static float CubicOut(float t)
    {
        return PowerOut(t, 3f);
    }

    public static float CubicInOut(float t)
    {
        return PowerInOut(t, 3f);
    }

    public static float QuarticIn(float t)
    {
        return PowerIn(t, 4f);
    }

    public static float QuarticOut(float t)
    {
        return PowerOut(t, 4f);
    }

    public static float QuarticInOut(float t)
    {
        return PowerInOut(t, 4f);
    }

    public static float QuinticIn(float t)
    {
        return PowerIn(t, 5f);
    }

    public static float QuinticOut(float t)
    {
        return PowerOut(t, 5f);
    }

    public static float QuinticInOut(float t)
    {
        return PowerInOut(t, 5f);
    }

    public static float SinusoidalIn(float t)
    {
        // Example: t = 0.5 gives 1 - cos(π/4) ≈ 0.293.
        return 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f);
    }

    public static float SinusoidalOut(float t)
    {
        return Mathf.Sin(t * Mathf.PI * 0.5f);
    }

    public static float SinusoidalInOut(float t)
    {
        // Half a cosine wave, rescaled so that t = 0 gives 0, t = 0.5 gives 0.5 and t = 1 gives 1.
        return (Mathf.Cos(t * Mathf.PI) - 1.0f) * -0.5f;
    }

    public static float BackIn(float t)
    {
        return BackInCore(t, 1.7f);
    }

    public static float BackOut(float t)
    {
        return BackOutCore(t, 1.7f);
    }

    public static float BackInOut(float t)
    {
        return BackInOutCore(t, 1.7f);
    }

    public static float ElasticIn(float t)
    {
        return ElasticInCore(t, 1.0f, 0.3f);
    }

    public static float ElasticOut(float t)
    {
        return ElasticOutCore(t, 1.0f, 0.3f);
    }

    public static float ElasticInOut(float t)
    {
        return ElasticInOutCore(t, 1.0f, 0.3f);
    }

    #region *** Internal Methods ***

    static float PowerIn(float t, float power)
    {
        return Mathf.Pow(t, power);
    }

    static float PowerOut(float t, float power)
    {
        return 1f - Mathf.Pow(1f - t, power);
    }

    static float PowerInOut(float t, float power)
    {
        // Time is doubled so each half runs its curve over 0 to 1, and the result is scaled by one
        // half. For power 2, t = 0.25 gives 0.125, and t = 0.75 gives 1 - 0.25 × 0.5 = 0.875.
        t *= 2f;
        if (t < 1f)
        {
            return Mathf.Pow(t, power) * 0.5f;
        }
        return 1f - Mathf.Abs(Mathf.Pow(2f - t, power)) * 0.5f;
    }

    static float BackInCore(float t, float amount)
    {
        // The curve dips below zero before rising. With amount 1.7, t = 0.3 gives (2.7 × 0.3 -
        // 1.7) × 0.09 ≈ -0.080, and t = 1 gives exactly 1.
        return ((amount + 1f) * t - amount) * t * t;
    }

    static float BackOutCore(float t, float amount)
    {
        // This mirrors BackIn by shifting t to run from -1 to 0, so the value rises above 1 before
        // settling at 1 when t = 1.
        t -= 1f;
        return ((amount + 1f) * t + amount) * t * t + 1f;
    }

    static float BackInOutCore(float t, float amount)
    {
        // The overshoot is enlarged by 1.525, so 1.7 becomes about 2.59, before the curve is split
        // into halves.
        amount *= 1.525f;
        t *= 2f;
        if (t < 1f)
        {
            return ((amount + 1f) * t - amount) * t * t * 0.5f;
        }
        t -= 2f;
        return (((amount + 1f) * t + amount) * t * t + 2f) * 0.5f;
    }

    static float ElasticInCore(float t, float amplitude, float period)
    {
        // The endpoints are returned exactly, because at t = 0 the formula would leave a small
        // nonzero value from the 2^-10 factor.
        if (t == 0f)
        {
            return 0f;
        }
        else if (t == 1f)
        {
            return 1f;
        }

        // The phase shift lines the wave up with the end value; with amplitude 1 and period 0.3 it
        // is 0.3 / (2π) × π/2 = 0.075. Mathf.Asin of 1 / amplitude is NaN when amplitude has
        // magnitude below 1, so amplitude must be at least 1.
        var phaseShift = period / (2f * Mathf.PI) * Mathf.Asin(1f / amplitude);
        t -= 1f;
        return -Mathf.Pow(2f, 10f * t) * Mathf.Sin((t - phaseShift) * (2f * Mathf.PI) / period) * amplitude;
    }

    static float ElasticOutCore(float t, float amplitude, float period)
    {
        if (t == 0f)
        {
            return 0f;
        }
        else if (t == 1f)
        {
            return 1f;
        }

        var phaseShift = period / (2f * Mathf.PI) * Mathf.Asin(1f / amplitude);
        return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - phaseShift) * (2f * Mathf.PI) / period) * amplitude + 1f;
    }

    static float ElasticInOutCore(float t, float amplitude, float period)
    {
        // Each half reuses the In or Out formula scaled by one half, with t shifted so that both
        // halves meet at exactly 0.5 when the input is 0.5.
        var phaseShift = period / (2f * Mathf.PI) * Mathf.Asin(1f / amplitude);
        t *= 2f;
        if (t < 1f)
        {
            t -= 1f;
            return -Mathf.Pow(2f, 10f * t) * Mathf.Sin((t - phaseShift) * (2f * Mathf.PI) / period) * amplitude * 0.5f;
        }
        else
        {
            t -= 1f;
            return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - phaseShift) * (2f * Mathf.PI) / period) * amplitude * 0.5f + 1f;
        }
    }

    #endregion
}
