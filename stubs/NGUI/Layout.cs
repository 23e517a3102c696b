// Stand-in for NGUI: layout and scrolling (grid, table, scroll view, centering, wrapping).
using System;
using System.Collections.Generic;
using UnityEngine;

/// Places its children in cells of cellWidth x cellHeight, maxPerLine to a line.
public class UIGrid : UIWidgetContainer
{
    public delegate void OnReposition();

    public enum Arrangement { Horizontal, Vertical, CellSnap }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive;

    public OnReposition onReposition;
    public Comparison<Transform> onCustomSort;

    bool mReposition;

    /// Setting it lays the children out on the next frame.
    public bool repositionNow
    {
        get { return mReposition; }
        set { if (value) { mReposition = true; enabled = true; } }
    }

    /// The children in layout order (active ones only when hideInactive).
    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        Transform self = transform;
        for (int i = 0; i < self.childCount; i++)
        {
            Transform t = self.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        // A custom comparison is used for Sorting.Custom, and also when no other sorting is chosen.
        if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        else if (onCustomSort != null && (sorting == Sorting.Custom || sorting == Sorting.None)) StableSort(list, onCustomSort);
        return list;
    }

    static void StableSort(List<Transform> list, Comparison<Transform> cmp)
    {
        var order = new Dictionary<Transform, int>();
        for (int i = 0; i < list.Count; i++) order[list[i]] = i;
        list.Sort((a, b) => { int c = cmp(a, b); return c != 0 ? c : order[a].CompareTo(order[b]); });
    }

    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        return index >= 0 && index < list.Count ? list[index] : null;
    }

    public int GetIndex(Transform trans)
    {
        return GetChildList().IndexOf(trans);
    }

    public void AddChild(Transform trans)
    {
        AddChild(trans, true);
    }

    public void AddChild(Transform trans, bool sort)
    {
        if (trans == null) return;
        trans.parent = transform;
        Reposition();
    }

    protected virtual void Start()
    {
        Reposition();
    }

    protected virtual void Update()
    {
        if (mReposition) Reposition();
    }

    public virtual void Reposition()
    {
        mReposition = false;
        List<Transform> list = GetChildList();
        int x = 0, y = 0, maxX = 0, maxY = 0;
        foreach (Transform t in list)
        {
            Vector3 pos = t.localPosition;
            if (arrangement == Arrangement.CellSnap)
            {
                if (cellWidth > 0) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
                if (cellHeight > 0) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
            }
            else if (arrangement == Arrangement.Horizontal) { pos.x = cellWidth * x; pos.y = -cellHeight * y; }
            else { pos.x = cellWidth * y; pos.y = -cellHeight * x; }
            t.localPosition = pos;
            maxX = Mathf.Max(maxX, x);
            maxY = Mathf.Max(maxY, y);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }

        if (pivot != UIWidget.Pivot.TopLeft && arrangement != Arrangement.CellSnap && list.Count > 0)
        {
            int p = (int)pivot;
            float w = arrangement == Arrangement.Horizontal ? maxX * cellWidth : maxY * cellWidth;
            float h = arrangement == Arrangement.Horizontal ? maxY * cellHeight : maxX * cellHeight;
            float dx = (p % 3) * 0.5f * w;
            float dy = (1f - (p / 3) * 0.5f) * h - h;
            foreach (Transform t in list)
            {
                Vector3 pos = t.localPosition;
                pos.x -= dx;
                pos.y -= dy;
                t.localPosition = pos;
            }
        }

        if (onReposition != null) onReposition();
    }
}

/// Scrolling is a remembered drag amount, shared with the scroll bars; the content is not moved.
public class UIScrollView : MonoBehaviour
{
    /// The scroll bars it drives (set by whoever builds the view).
    public UIProgressBar horizontalScrollBar { get; set; }
    public UIProgressBar verticalScrollBar { get; set; }

    Vector2 mDragAmount;

    /// 0..1 along each axis: 0 is the start of the content.
    public Vector2 dragAmount { get { return mDragAmount; } }

    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        mDragAmount = new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y));
        if (updateScrollbars) UpdateScrollbars();
    }

    public void ResetPosition()
    {
        SetDragAmount(0f, 0f, false);
    }

    /// Shows the drag amount on the scroll bars.
    public void UpdateScrollbars(bool recalculateBounds) { UpdateScrollbars(); }

    public void UpdateScrollbars()
    {
        if (horizontalScrollBar != null) horizontalScrollBar.value = mDragAmount.x;
        if (verticalScrollBar != null) verticalScrollBar.value = mDragAmount.y;
    }

    /// Takes the drag amount from the scroll bars.
    public void UpdatePosition()
    {
        float x = horizontalScrollBar != null ? horizontalScrollBar.value : mDragAmount.x;
        float y = verticalScrollBar != null ? verticalScrollBar.value : mDragAmount.y;
        SetDragAmount(x, y, false);
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;

    GameObject mCenteredObject;

    public GameObject centeredObject { get { return mCenteredObject; } }

    public void CenterOn(Transform target)
    {
        if (target == null) return;
        mCenteredObject = target.gameObject;
        if (onCenter != null) onCenter(mCenteredObject);
    }
}

public class UIWrapContent : MonoBehaviour
{
    public int itemSize = 100;

    /// True when the children run down the screen (the default), false when across.
    public bool vertical = true;

    readonly List<Transform> mChildren = new List<Transform>();

    public void SortAlphabetically()
    {
        CollectChildren();
        mChildren.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        ResetChildPositions();
    }

    void CollectChildren()
    {
        mChildren.Clear();
        for (int i = 0; i < transform.childCount; i++) mChildren.Add(transform.GetChild(i));
    }

    void ResetChildPositions()
    {
        for (int i = 0; i < mChildren.Count; i++)
        {
            Transform t = mChildren[i];
            t.localPosition = vertical ? new Vector3(0f, -i * itemSize, 0f) : new Vector3(i * itemSize, 0f, 0f);
        }
    }

    /// Content is not scrolled here, so every item keeps its place.
    public void WrapContent()
    {
    }
}
