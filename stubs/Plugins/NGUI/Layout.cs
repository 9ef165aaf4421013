// Stand-in for NGUI's layout and scrolling: UIGrid, UITable, UIWrapContent, UIScrollView, SpringPanel,
// UICenterOnChild, UITextList and UIFollowTarget. They place their children and move the scroll view
// and its panel's clip area as NGUI does, from the widgets' sizes; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public bool repositionNow;
    [NonSerialized] public Comparison<Transform> onCustomSort;

    void Start() { Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    /// <summary>Places the (active) children in cells, line by line, after sorting them.</summary>
    public virtual void Reposition()
    {
        repositionNow = false;
        List<Transform> list = UILayout.Children(transform, hideInactive, (int)sorting, onCustomSort);
        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}

public class UITable : MonoBehaviour
{
    public enum Direction { Down, Up }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public int columns;
    public Direction direction = Direction.Down;
    public Sorting sorting = Sorting.None;
    public Vector2 padding = Vector2.zero;
    public bool hideInactive = true;
    public bool repositionNow;
    [NonSerialized] public Comparison<Transform> onCustomSort;

    void Start() { Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    /// <summary>Places the (active) children in rows and columns sized by their widgets' bounds (columns 0: one row).</summary>
    public void Reposition()
    {
        repositionNow = false;
        List<Transform> list = UILayout.Children(transform, hideInactive, (int)sorting, onCustomSort);
        int cols = columns > 0 ? columns : Mathf.Max(list.Count, 1);
        int rows = (list.Count + cols - 1) / cols;
        Vector4[] bounds = new Vector4[list.Count];
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[rows];
        for (int i = 0; i < list.Count; i++)
        {
            UIWidget.CalculateBounds(list[i], list[i], out bounds[i]);
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].z - bounds[i].x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].w - bounds[i].y);
        }
        float y = 0f;
        for (int r = 0; r < rows; r++)
        {
            float x = 0f;
            for (int c = 0; c < cols && r * cols + c < list.Count; c++)
            {
                int i = r * cols + c;
                Vector4 b = bounds[i];
                float px = x + padding.x - b.x;
                float py = direction == Direction.Down ? -(y + padding.y) - b.w : y + padding.y - b.y;
                list[i].localPosition = new Vector3(px, py, list[i].localPosition.z);
                x += colWidth[c] + padding.x * 2f;
            }
            y += rowHeight[r] + padding.y * 2f;
        }
    }
}

static class UILayout
{
    /// <summary>The children to lay out, sorted as the grid or table says (Sorting: None, Alphabetic, Horizontal, Vertical, Custom).</summary>
    internal static List<Transform> Children(Transform parent, bool activeOnly, int sorting, Comparison<Transform> custom)
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform t = parent.GetChild(i);
            if (!activeOnly || t.gameObject.activeSelf) list.Add(t);
        }
        Comparison<Transform> cmp = null;
        switch (sorting)
        {
            case 1: cmp = (a, b) => string.CompareOrdinal(a.name, b.name); break;
            case 2: cmp = (a, b) => a.localPosition.x.CompareTo(b.localPosition.x); break;
            case 3: cmp = (a, b) => b.localPosition.y.CompareTo(a.localPosition.y); break;
            case 4: cmp = custom; break;
        }
        return cmp == null ? list : list.OrderBy(t => t, Comparer<Transform>.Create(cmp)).ToList(); // a stable sort, as NGUI's
    }
}

/// <summary>
/// A list of any length shown through a few pooled children: child i shows row firstIndex + i, where
/// firstIndex follows the scroll view's clip area. MaxIndex is the last row; the pool grows (raising
/// OnAddItemEvent) when the clip area shows more rows than there are children.
/// </summary>
public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public int itemSize = 100;
    [NonSerialized] public OnInitializeItem onInitializeItem;

    [SerializeField] int _maxIndex = -1;
    List<Transform> _items;
    int _firstIndex = -1;

    public event Action OnInitItemList;
    public event Action<Transform> OnAddItemEvent;

    /// <summary>The pooled children, in order.</summary>
    public List<Transform> ItemList { get { EnsureItems(); return _items; } }

    /// <summary>The last row's index; setting it shows the rows again.</summary>
    public int MaxIndex
    {
        get { return _maxIndex; }
        set
        {
            _maxIndex = value;
            ForceUpdateItemList();
        }
    }

    void Start() { ForceUpdateItemList(); }

    void LateUpdate()
    {
        if (_items != null && FirstIndex() != _firstIndex) ForceUpdateItemList();
    }

    void EnsureItems()
    {
        if (_items != null) return;
        _items = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++) _items.Add(transform.GetChild(i));
        if (OnInitItemList != null) OnInitItemList();
    }

    bool Horizontal
    {
        get
        {
            UIScrollView view = GetComponentInParent<UIScrollView>();
            return view != null && view.movement == UIScrollView.Movement.Horizontal;
        }
    }

    /// <summary>The clip area's length along the list, 0 when nothing clips.</summary>
    float ViewLength()
    {
        UIPanel panel = GetComponentInParent<UIPanel>();
        if (panel == null) return 0f;
        return Horizontal ? panel.baseClipRegion.z : panel.baseClipRegion.w;
    }

    int FirstIndex()
    {
        UIPanel panel = GetComponentInParent<UIPanel>();
        if (panel == null || ViewLength() <= 0f || itemSize <= 0) return 0;
        Vector3 origin = panel.transform.InverseTransformPoint(transform.position);
        Vector4 clip = panel.ClipRect;
        float offset = Horizontal ? clip.x - origin.x : origin.y - clip.w;
        int first = Mathf.FloorToInt(offset / itemSize + 0.5f);
        return Mathf.Clamp(first, 0, Mathf.Max(0, _maxIndex - _items.Count + 1));
    }

    /// <summary>Shows the rows again: each child in range is placed and raises onInitializeItem(child, wrapIndex, realIndex).</summary>
    public void ForceUpdateItemList()
    {
        EnsureItems();
        float length = ViewLength();
        int needed = length > 0f && itemSize > 0 ? Mathf.CeilToInt(length / itemSize) + 1 : _items.Count;
        needed = Mathf.Min(needed, _maxIndex + 1);
        while (_items.Count > 0 && _items.Count < needed)
        {
            Transform item = Instantiate(_items[_items.Count - 1].gameObject, transform).transform;
            _items.Add(item);
            if (OnAddItemEvent != null) OnAddItemEvent(item);
        }
        _firstIndex = FirstIndex();
        bool horizontal = Horizontal;
        for (int i = 0; i < _items.Count; i++)
        {
            Transform t = _items[i];
            int real = _firstIndex + i;
            float z = t.localPosition.z;
            t.localPosition = horizontal ? new Vector3(real * itemSize, 0f, z) : new Vector3(0f, -real * itemSize, z);
            bool show = real <= _maxIndex;
            t.gameObject.SetActive(show);
            if (show && onInitializeItem != null) onInitializeItem(t.gameObject, i, real);
        }
    }

    /// <summary>Widens the bounds to every row, shown or not, so that the scroll view scrolls over the whole list.</summary>
    internal void AddRowBounds(Transform space, ref Vector4 b)
    {
        if (_maxIndex < 0 || !gameObject.activeInHierarchy) return;
        bool horizontal = Horizontal;
        float half = itemSize * 0.5f;
        foreach (int row in new[] { 0, _maxIndex })
        {
            Vector3 c = space.InverseTransformPoint(transform.TransformPoint(horizontal ? new Vector3(row * itemSize, 0f) : new Vector3(0f, -row * itemSize)));
            if (horizontal) { b.x = Mathf.Min(b.x, c.x - half); b.z = Mathf.Max(b.z, c.x + half); }
            else { b.y = Mathf.Min(b.y, c.y - half); b.w = Mathf.Max(b.w, c.y + half); }
        }
    }
}

/// <summary>
/// Scrolls its content by moving its own transform and moving its panel's clip area the other way,
/// so that the clip area stays in place while the content moves under it.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted }

    public Movement movement = Movement.Horizontal;
    public UIProgressBar verticalScrollBar;

    bool _updatingScrollbars;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    void Start()
    {
        if (verticalScrollBar != null) EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
    }

    /// <summary>The content's bounds (min x, min y, max x, max y) in the scroll view's space.</summary>
    Vector4 Bounds
    {
        get
        {
            Vector4 b;
            bool any = UIWidget.CalculateBounds(transform, transform, out b);
            if (!any) b = new Vector4(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue);
            foreach (UIWrapContent wrap in GetComponentsInChildren<UIWrapContent>()) wrap.AddRowBounds(transform, ref b);
            return b.x > b.z ? new Vector4(0f, 0f, 0f, 0f) : b;
        }
    }

    Vector4 Clip { get { UIPanel p = panel; return p != null ? p.ClipRect : new Vector4(0f, 0f, 0f, 0f); } }

    bool CanMoveHorizontally { get { return movement != Movement.Vertical; } }
    bool CanMoveVertically { get { return movement != Movement.Horizontal; } }

    public bool shouldMoveVertically
    {
        get
        {
            Vector4 b = Bounds, c = Clip;
            return CanMoveVertically && b.w - b.y > c.w - c.y + 0.001f;
        }
    }

    /// <summary>How far the content is scrolled: 0 at its top (left) edge, 1 at its bottom (right) edge.</summary>
    Vector2 DragAmount
    {
        get
        {
            Vector4 b = Bounds, c = Clip;
            float cw = c.z - c.x, ch = c.w - c.y;
            float spanX = (b.z - b.x) - cw, spanY = (b.w - b.y) - ch;
            float x = spanX > 0f ? (c.x - b.x) / spanX : 0f;
            float y = spanY > 0f ? (b.w - c.w) / spanY : 0f;
            return new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y));
        }
    }

    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition = transform.localPosition + relative;
        UIPanel p = panel;
        if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
        UpdateScrollbars(false);
    }

    /// <summary>Scrolls so that the clip area sits at the given place in the content (0: top/left edge, 1: bottom/right edge).</summary>
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        Vector4 b = Bounds, c = Clip;
        float cw = c.z - c.x, ch = c.w - c.y;
        Vector2 center = new Vector2((c.x + c.z) * 0.5f, (c.y + c.w) * 0.5f);
        Vector2 target = center;
        if (CanMoveHorizontally) target.x = Lerp(b.x + cw * 0.5f, b.z - cw * 0.5f, x);
        if (CanMoveVertically) target.y = Lerp(b.w - ch * 0.5f, b.y + ch * 0.5f, y);
        bool was = _updatingScrollbars;
        _updatingScrollbars = was || !updateScrollbars;
        MoveRelative(new Vector3(center.x - target.x, center.y - target.y, 0f));
        _updatingScrollbars = was;
    }

    static float Lerp(float a, float b, float t) { return a + (b - a) * Mathf.Clamp01(t); }

    /// <summary>A drag over the list (NGUI's UIDragScrollView hands it on): the content follows it along the movement, kept within its bounds.</summary>
    void OnDrag(Vector2 delta)
    {
        MoveRelative(new Vector3(CanMoveHorizontally ? delta.x : 0f, CanMoveVertically ? delta.y : 0f, 0f));
        Vector2 amount = DragAmount;
        SetDragAmount(amount.x, amount.y, true);
    }

    /// <summary>Scrolls back to the top-left of the content.</summary>
    public void ResetPosition() { SetDragAmount(0f, 0f, true); }

    /// <summary>Sets the scroll bar to the scroll position and, for a UIScrollBar, its size to the part shown.</summary>
    public void UpdateScrollbars(bool recalculateBounds)
    {
        if (_updatingScrollbars || verticalScrollBar == null) return;
        _updatingScrollbars = true;
        Vector4 b = Bounds, c = Clip;
        UIScrollBar bar = verticalScrollBar as UIScrollBar;
        if (bar != null) bar.barSize = b.w - b.y > 0f ? (c.w - c.y) / (b.w - b.y) : 1f;
        verticalScrollBar.value = DragAmount.y;
        _updatingScrollbars = false;
    }

    void OnScrollBar()
    {
        if (_updatingScrollbars) return;
        _updatingScrollbars = true;
        SetDragAmount(DragAmount.x, verticalScrollBar.value, false);
        _updatingScrollbars = false;
    }

    /// <summary>How far each content edge lies beyond the clip area's edge: (left, bottom, right, top), content minus clip.</summary>
    public Vector4 GetBoundsOffset(bool recalculateBounds)
    {
        Vector4 b = Bounds, c = Clip;
        return new Vector4(b.x - c.x, b.y - c.y, b.z - c.z, b.w - c.w);
    }

    /// <summary>Scrolls so that the target sits in the middle of the clip area.</summary>
    public void CenterOn(Transform target, bool immediately) { Focus(target, Vector3.zero, immediately, false); }

    /// <summary>Scrolls so that the target (moved by offset) sits in the middle of the clip area; restrict keeps the clip area inside the content.</summary>
    internal void Focus(Transform target, Vector3 offset, bool immediately, bool restrict)
    {
        if (target == null) return;
        Vector3 p = transform.InverseTransformPoint(target.position) + offset;
        Vector4 c = Clip;
        Vector2 center = new Vector2((c.x + c.z) * 0.5f, (c.y + c.w) * 0.5f);
        Vector2 to = new Vector2(CanMoveHorizontally ? p.x : center.x, CanMoveVertically ? p.y : center.y);
        if (restrict)
        {
            Vector4 b = Bounds;
            float hw = (c.z - c.x) * 0.5f, hh = (c.w - c.y) * 0.5f;
            to.x = b.z - b.x > hw * 2f ? Mathf.Clamp(to.x, b.x + hw, b.z - hw) : b.x + hw;
            to.y = b.w - b.y > hh * 2f ? Mathf.Clamp(to.y, b.y + hh, b.w - hh) : b.w - hh;
            if (!CanMoveHorizontally) to.x = center.x;
            if (!CanMoveVertically) to.y = center.y;
        }
        Vector3 relative = new Vector3(center.x - to.x, center.y - to.y, 0f);
        if (immediately) MoveRelative(relative);
        else SpringPanel.Begin(gameObject, transform.localPosition + relative, 8f);
    }
}

/// <summary>Moves a scroll view's transform to a target position over a few frames, moving its panel's clip area the other way.</summary>
public class SpringPanel : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        Vector3 before = transform.localPosition;
        Vector3 after = before + (target - before) * (1f - (float)Math.Exp(-strength * Time.unscaledDeltaTime));
        if ((after - target).magnitude < 0.01f)
        {
            after = target;
            enabled = false;
        }
        UIScrollView view = GetComponent<UIScrollView>();
        if (view != null) view.MoveRelative(after - before);
        else transform.localPosition = after;
    }
}

/// <summary>Scrolls the scroll view above it so that a given child sits in the middle.</summary>
public class UICenterOnChild : MonoBehaviour
{
    public void CenterOn(Transform target, bool immediately, bool restrictWithinBounds)
    {
        FocusOn(target, Vector3.zero, immediately, restrictWithinBounds);
    }

    public void FocusOn(Transform target, Vector3 offset, bool immediately, bool restrictWithinBounds = false)
    {
        UIScrollView view = GetComponentInParent<UIScrollView>();
        if (view != null) view.Focus(target, offset, immediately, restrictWithinBounds);
    }
}

/// <summary>
/// Shows the last paragraphHistory paragraphs in textLabel; when they need more lines than the label
/// holds, scrollValue (0: first line, 1: last) picks the paragraphs shown and the scroll bar follows.
/// </summary>
public class UITextList : MonoBehaviour
{
    public UILabel textLabel;
    public UIScrollBar scrollBar;
    public int paragraphHistory = 100;

    readonly List<string> _paragraphs = new List<string>();
    float _scroll;
    bool _updatingScrollBar;

    public float scrollValue
    {
        get { return _scroll; }
        set
        {
            _scroll = Mathf.Clamp01(value);
            UpdateVisibleText();
        }
    }

    void Start()
    {
        if (scrollBar != null) EventDelegate.Add(scrollBar.onChange, OnScrollBar);
    }

    public void Add(string text)
    {
        _paragraphs.Add(text ?? "");
        while (paragraphHistory > 0 && _paragraphs.Count > paragraphHistory) _paragraphs.RemoveAt(0);
        UpdateVisibleText();
    }

    /// <summary>Adds each text as a paragraph (the game's NGUI takes a list, as ServerAnnouncementPanel calls it).</summary>
    public void Add(List<string> texts)
    {
        foreach (string text in texts) Add(text);
    }

    public void Clear()
    {
        _paragraphs.Clear();
        _scroll = 0f;
        UpdateVisibleText();
    }

    void OnScrollBar()
    {
        if (!_updatingScrollBar) scrollValue = scrollBar.value;
    }

    void UpdateVisibleText()
    {
        if (textLabel == null) return;
        textLabel.UpdateNGUIText();
        int[] lines = _paragraphs.Select(p => Mathf.Max(1, NGUIText.CountLines(p))).ToArray();
        int total = lines.Sum();
        int visible = Mathf.Max(1, Mathf.FloorToInt(textLabel.height / (NGUIText.fontSize + NGUIText.spacingY)));
        int offset = total > visible ? Mathf.RoundToInt(_scroll * (total - visible)) : 0;
        List<string> shown = new List<string>();
        for (int i = 0, line = 0; i < _paragraphs.Count; line += lines[i], i++)
            if (line + lines[i] > offset && line < offset + visible) shown.Add(_paragraphs[i]);
        textLabel.text = string.Join("\n", shown);
        if (scrollBar == null) return;
        _updatingScrollBar = true;
        UIScrollBar bar = scrollBar as UIScrollBar;
        if (bar != null) bar.barSize = total > visible ? (float)visible / total : 1f;
        scrollBar.value = _scroll;
        _updatingScrollBar = false;
    }
}

/// <summary>Keeps a UI object over a scene object. The engine's cameras map positions one to one, so it takes the target's position plus targetOffset.</summary>
public class UIFollowTarget : MonoBehaviour
{
    public Vector3 targetOffset;

    [SerializeField] Transform _target;

    public Transform Target { get { return _target; } set { _target = value; } }

    void LateUpdate() { UpdatePos(); }

    public void UpdatePos()
    {
        if (_target != null) transform.position = _target.position + targetOffset;
    }
}
