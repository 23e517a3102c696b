// Stand-in for NGUI: the widgets (labels, sprites, textures), panels and the UI root; they hold their state, nothing is drawn.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    /// Where one side of a rectangle is tied: a fraction of the target's size plus pixels.
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public abstract float alpha { get; set; }

    /// The nearest widget or panel above this one.
    public UIRect parent
    {
        get
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                UIRect r = t.GetComponent<UIRect>();
                if (r != null) return r;
            }
            return null;
        }
    }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    protected Color mColor = Color.white;
    protected Pivot mPivot = Pivot.Center;
    protected int mWidth = 100;
    protected int mHeight = 100;
    protected int mDepth;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { Color c = mColor; c.a = value; mColor = c; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = Mathf.Max(2, value); }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = Mathf.Max(2, value); }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set { mPivot = value; }
    }

    /// Fraction of the size from the left/bottom edge to the pivot point.
    public Vector2 pivotOffset
    {
        get
        {
            int p = (int)mPivot;
            float x = (p % 3) * 0.5f;
            float y = 1f - (p / 3) * 0.5f;
            return new Vector2(x, y);
        }
    }

    public virtual Texture mainTexture
    {
        get { return null; }
        set { }
    }

    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        transform.localPosition = pos;
    }
}

public class UIBasicSprite : UIWidget
{
}

public class UISprite : UIBasicSprite
{
    [SerializeField] string mSpriteName;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }
}

public class UI2DSprite : UIBasicSprite
{
    Sprite mSprite;

    public Sprite sprite2D
    {
        get { return mSprite; }
        set { mSprite = value; }
    }
}

public class UITexture : UIBasicSprite
{
    Texture mTexture;

    public override Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }
}

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline, Outline8 }

    [SerializeField] string mText = "";

    public Effect effectStyle = Effect.None;
    public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    static readonly Regex UrlTag = new Regex(@"\[url=([^\]]*)\]");

    /// Without a laid-out text every point is taken to be on the label's first link.
    public string GetUrlAtPosition(Vector3 worldPos)
    {
        Match m = UrlTag.Match(mText ?? "");
        return m.Success ? m.Groups[1].Value : null;
    }
}

public class UIPanel : UIRect
{
    float mAlpha = 1f;
    int mDepth;

    public int sortingOrder;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }
}

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }
}
