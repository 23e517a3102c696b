// Stand-in for NGUI: tweens (position, scale, rotation, alpha), played on the player loop.
using System.Collections.Generic;
using UnityEngine;

/// A playing tween moves its factor by frame time over its duration, applies the value each frame,
/// and when a one-shot play ends it stops (disables itself) and runs onFinished.
public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
    public enum Style { Once, Loop, PingPong }

    /// The tween whose onFinished is running.
    public static UITweener current;

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;

    NGUICopyMark mCopyMark;
    List<EventDelegate> mOnFinished = new List<EventDelegate>();

    protected UITweener() { mCopyMark = new NGUICopyMark(this); }

    public List<EventDelegate> onFinished
    {
        get { if (NGUICopyMark.IsCopy(ref mCopyMark, this)) mOnFinished = NGUICopyMark.Copy(mOnFinished); return mOnFinished; }
        set { NGUICopyMark.IsCopy(ref mCopyMark, this); mOnFinished = value; }
    }

    bool mStarted;
    float mDelayLeft;
    float mFactor;
    float mDirection = 1f;

    /// Where the tween stands, 0 (from) to 1 (to).
    public float tweenFactor
    {
        get { return mFactor; }
        set { mFactor = Mathf.Clamp01(value); }
    }

    /// Positive while playing forward, negative in reverse (per second).
    public float amountPerDelta
    {
        get { return duration > 0f ? mDirection / duration : 1000f * mDirection; }
    }

    protected virtual void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!mStarted)
        {
            mStarted = true;
            mDelayLeft = delay;
            delta = 0f;
        }
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= delta;
            if (mDelayLeft > 0f) return;
            delta = -mDelayLeft;
            mDelayLeft = 0f;
        }

        mFactor += duration > 0f ? amountPerDelta * delta : mDirection;

        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
            else if (mFactor < 0f) mFactor += Mathf.Ceil(-mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); mDirection = -mDirection; }
            else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= Mathf.Floor(mFactor); mDirection = -mDirection; }
        }

        if (style == Style.Once && (duration <= 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            if (current != this)
            {
                UITweener before = current;
                current = this;
                try { EventDelegate.Execute(onFinished); }
                finally { current = before; }
            }
        }
        else Sample(mFactor, false);
    }

    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        if (val > 0f && val < 1f)
        {
            const float pi = 3.14159265f;
            if (method == Method.EaseIn) val = 1f - Mathf.Sin(0.5f * pi * (1f - val));
            else if (method == Method.EaseOut) val = Mathf.Sin(0.5f * pi * val);
            else if (method == Method.EaseInOut) val = val - Mathf.Sin(2f * pi * val) / (2f * pi);
        }
        OnUpdate(val, isFinished);
    }

    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    public void PlayForward() { Play(true); }

    public void PlayReverse() { Play(false); }

    /// Back to the start of the current direction (from when forward, to when reversed), applied at once.
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    /// Applies the value for the factor. A tween whose from and to are equal
    /// (as one without authored values is) leaves the value where it is.
    protected abstract void OnUpdate(float factor, bool isFinished);

    public virtual void SetStartToCurrentValue() { }
    public virtual void SetEndToCurrentValue() { }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace;

    public Vector3 value
    {
        get { return worldSpace ? transform.position : transform.localPosition; }
        set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { if (from != to) value = from * (1f - factor) + to * factor; }

    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { if (from != to) value = from * (1f - factor) + to * factor; }

    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value
    {
        get { return transform.localEulerAngles; }
        set { transform.localEulerAngles = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { if (from != to) value = from * (1f - factor) + to * factor; }

    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }
}

/// Fades the widget or panel on its object.
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    float mAlpha = 1f;

    public float value
    {
        get
        {
            UIRect rect = GetComponent<UIRect>();
            return rect != null ? rect.alpha : mAlpha;
        }
        set
        {
            mAlpha = value;
            UIRect rect = GetComponent<UIRect>();
            if (rect != null) rect.alpha = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) { if (from != to) value = Mathf.Lerp(from, to, factor); }

    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }
}
