// Stand-in for NGUI: the interactive controls (buttons, toggles, sliders, inputs, event senders, localized labels).
using System.Collections.Generic;
using UnityEngine;

/// Base of the controls. A click is the OnClick message sent to the object; a control then runs its EventDelegate lists.
public class UIWidgetContainer : MonoBehaviour
{
    NGUICopyMark mCopyMark;

    public UIWidgetContainer() { mCopyMark = new NGUICopyMark(this); }

    /// True once, on a component that Instantiate copied from another: it then takes lists of its own.
    protected bool IsCopy() { return NGUICopyMark.IsCopy(ref mCopyMark, this); }
}

public class UIButtonColor : UIWidgetContainer
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public Color disabledColor = Color.grey;

    GameObject mTweenTarget;
    protected State mState = State.Normal;
    bool mColorInit;
    Color mDefaultColor = Color.white;

    /// The object whose widget is colored; the button's own object unless set.
    public GameObject tweenTarget
    {
        get { return mTweenTarget != null ? mTweenTarget : gameObject; }
        set { mTweenTarget = value; mColorInit = false; }
    }

    protected UIWidget targetWidget { get { return tweenTarget.GetComponent<UIWidget>(); } }

    void InitColor()
    {
        if (mColorInit) return;
        mColorInit = true;
        UIWidget w = targetWidget;
        if (w != null) mDefaultColor = w.color;
    }

    public Color defaultColor
    {
        get { InitColor(); return mDefaultColor; }
        set
        {
            InitColor();
            mDefaultColor = value;
            if (mState != State.Disabled) SetState(mState, true);
        }
    }

    public virtual bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    public virtual void SetState(State newState, bool instant)
    {
        InitColor();
        mState = newState;
        UIWidget w = targetWidget;
        if (w != null) w.color = newState == State.Disabled ? disabledColor : mDefaultColor;
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public string disabledSprite;

    List<EventDelegate> mOnClick = new List<EventDelegate>();

    public List<EventDelegate> onClick
    {
        get { if (IsCopy()) mOnClick = NGUICopyMark.Copy(mOnClick); return mOnClick; }
        set { IsCopy(); mOnClick = value; }
    }

    string mNormalSprite;
    bool mSpriteInit;
    bool mDisabled;

    UISprite targetSprite { get { return tweenTarget.GetComponent<UISprite>(); } }

    void InitSprite()
    {
        if (mSpriteInit) return;
        mSpriteInit = true;
        UISprite s = targetSprite;
        if (s != null) mNormalSprite = s.spriteName;
    }

    /// The sprite shown in the normal state; setting it shows it now unless the button is disabled.
    public string normalSprite
    {
        get { InitSprite(); return mNormalSprite; }
        set
        {
            InitSprite();
            mNormalSprite = value;
            if (mState != State.Disabled) SetSprite(value);
        }
    }

    void SetSprite(string name)
    {
        UISprite s = targetSprite;
        if (s != null && !string.IsNullOrEmpty(name)) s.spriteName = name;
    }

    /// Disabled buttons ignore clicks and show the disabled color (and sprite, if given).
    public override bool isEnabled
    {
        get { return enabled && !mDisabled; }
        set
        {
            mDisabled = !value;
            SetState(value ? State.Normal : State.Disabled, true);
        }
    }

    public override void SetState(State newState, bool instant)
    {
        InitSprite();
        base.SetState(newState, instant);
        SetSprite(newState == State.Disabled && !string.IsNullOrEmpty(disabledSprite) ? disabledSprite : mNormalSprite);
    }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}

public class UIToggle : UIWidgetContainer
{
    public static UIToggle current;

    List<EventDelegate> mOnChange = new List<EventDelegate>();

    public List<EventDelegate> onChange
    {
        get { if (IsCopy()) mOnChange = NGUICopyMark.Copy(mOnChange); return mOnChange; }
        set { IsCopy(); mOnChange = value; }
    }

    bool mIsActive;

    public bool value
    {
        get { return mIsActive; }
        set { Set(value, true); }
    }

    public void Set(bool state, bool notify = true)
    {
        if (mIsActive == state) return;
        mIsActive = state;
        if (!notify) return;
        UIToggle before = current;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = before; }
    }

    protected virtual void OnClick()
    {
        if (enabled) value = !value;
    }
}

public class UIProgressBar : UIWidgetContainer
{
    public static UIProgressBar current;

    public UIWidget foregroundWidget;
    public UIWidget backgroundWidget;
    public int numberOfSteps;

    List<EventDelegate> mOnChange = new List<EventDelegate>();

    public List<EventDelegate> onChange
    {
        get { if (IsCopy()) mOnChange = NGUICopyMark.Copy(mOnChange); return mOnChange; }
        set { IsCopy(); mOnChange = value; }
    }

    [SerializeField] protected float mValue = 1f;

    /// 0..1, snapped to the steps when there are more than one.
    public float value
    {
        get
        {
            if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
            return mValue;
        }
        set { Set(value, true); }
    }

    public void Set(float val, bool notify = true)
    {
        val = Mathf.Clamp01(val);
        if (mValue == val) return;
        float before = value;
        mValue = val;
        if (!notify || before == value) return;
        UIProgressBar prev = current;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = prev; }
    }
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
    [SerializeField] protected float mSize = 1f;

    public float barSize
    {
        get { return mSize; }
        set { mSize = Mathf.Clamp01(value); }
    }
}

public class UIInput : UIWidgetContainer
{
    public static UIInput current;

    public UILabel label;

    List<EventDelegate> mOnSubmit = new List<EventDelegate>();
    List<EventDelegate> mOnChange = new List<EventDelegate>();

    void Own()
    {
        if (!IsCopy()) return;
        mOnSubmit = NGUICopyMark.Copy(mOnSubmit);
        mOnChange = NGUICopyMark.Copy(mOnChange);
    }

    public List<EventDelegate> onSubmit { get { Own(); return mOnSubmit; } set { Own(); mOnSubmit = value; } }
    public List<EventDelegate> onChange { get { Own(); return mOnChange; } set { Own(); mOnChange = value; } }

    [SerializeField] protected string mValue = "";
    string mDefaultText;
    bool mLabelInit;

    public string value
    {
        get { return mValue; }
        set { Set(value, true); }
    }

    /// What the label shows while the value is empty (the label's own text at first).
    public string defaultText
    {
        get { InitLabel(); return mDefaultText; }
        set { InitLabel(); mDefaultText = value; UpdateLabel(); }
    }

    void InitLabel()
    {
        if (mLabelInit) return;
        mLabelInit = true;
        if (label != null && string.IsNullOrEmpty(mValue)) mDefaultText = label.text;
    }

    public void Set(string value, bool notify = true)
    {
        InitLabel();
        value = value ?? "";
        if (mValue == value) return;
        mValue = value;
        UpdateLabel();
        if (notify) Fire(onChange);
    }

    public void UpdateLabel()
    {
        if (label != null) label.text = string.IsNullOrEmpty(mValue) ? (mDefaultText ?? "") : mValue;
    }

    public void Submit()
    {
        Fire(onSubmit);
    }

    void Fire(List<EventDelegate> list)
    {
        if (current != null) return;
        current = this;
        try { EventDelegate.Execute(list); }
        finally { current = null; }
    }
}

public class UIEventTrigger : MonoBehaviour
{
    public static UIEventTrigger current;

    NGUICopyMark mCopyMark;
    List<EventDelegate> mOnPress = new List<EventDelegate>();
    List<EventDelegate> mOnRelease = new List<EventDelegate>();
    List<EventDelegate> mOnClick = new List<EventDelegate>();
    List<EventDelegate> mOnDoubleClick = new List<EventDelegate>();

    public UIEventTrigger() { mCopyMark = new NGUICopyMark(this); }

    void Own()
    {
        if (!NGUICopyMark.IsCopy(ref mCopyMark, this)) return;
        mOnPress = NGUICopyMark.Copy(mOnPress);
        mOnRelease = NGUICopyMark.Copy(mOnRelease);
        mOnClick = NGUICopyMark.Copy(mOnClick);
        mOnDoubleClick = NGUICopyMark.Copy(mOnDoubleClick);
    }

    public List<EventDelegate> onPress { get { Own(); return mOnPress; } set { Own(); mOnPress = value; } }
    public List<EventDelegate> onRelease { get { Own(); return mOnRelease; } set { Own(); mOnRelease = value; } }
    public List<EventDelegate> onClick { get { Own(); return mOnClick; } set { Own(); mOnClick = value; } }
    public List<EventDelegate> onDoubleClick { get { Own(); return mOnDoubleClick; } set { Own(); mOnDoubleClick = value; } }

    void Fire(List<EventDelegate> list)
    {
        if (current != null) return;
        current = this;
        try { EventDelegate.Execute(list); }
        finally { current = null; }
    }

    protected virtual void OnPress(bool pressed) { Fire(pressed ? onPress : onRelease); }
    protected virtual void OnClick() { Fire(onClick); }
    protected virtual void OnDoubleClick() { Fire(onDoubleClick); }
}

/// Puts the text for its key into the label on its object when it starts and whenever the language changes.
public class UILocalize : MonoBehaviour
{
    public string key;

    bool mStarted;

    public string value
    {
        set
        {
            UILabel lbl = GetComponent<UILabel>();
            if (lbl != null) { lbl.text = value; return; }
            UISprite sp = GetComponent<UISprite>();
            if (sp != null) sp.spriteName = value;
        }
    }

    protected virtual void OnEnable()
    {
        Localization.onLocalize -= OnLocalize;
        Localization.onLocalize += OnLocalize;
        if (mStarted) OnLocalize();
    }

    protected virtual void OnDisable() { Localization.onLocalize -= OnLocalize; }

    protected virtual void Start()
    {
        mStarted = true;
        OnLocalize();
    }

    protected virtual void OnLocalize()
    {
        if (this == null) { Localization.onLocalize -= OnLocalize; return; }
        if (!string.IsNullOrEmpty(key)) value = Localization.Get(key);
    }
}

/// Lets drags on its object scroll the view above it; only enabled is used here.
public class UIDragScrollView : MonoBehaviour
{
}
