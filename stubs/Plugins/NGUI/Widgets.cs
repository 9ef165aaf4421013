// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite), atlases, panels and the UI root: they
// keep what is set on them and draw nothing. Widgets are centred on their transform.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] protected Color _color = Color.white;
    [SerializeField] protected int _width = 100;
    [SerializeField] protected int _height = 100;
    [SerializeField] protected int _depth;

    public Color color { get { return _color; } set { _color = value; } }
    public float alpha { get { return _color.a; } set { _color.a = Mathf.Clamp01(value); } }
    public int depth { get { return _depth; } set { _depth = value; } }

    public int width
    {
        get { return _width; }
        set { if (_width != value) { _width = Mathf.Max(value, 0); OnSizeChanged(); } }
    }

    public int height
    {
        get { return _height; }
        set { if (_height != value) { _height = Mathf.Max(value, 0); OnSizeChanged(); } }
    }

    protected virtual void OnSizeChanged() { }

    /// <summary>The widget's rectangle (min x, min y, max x, max y) in the space of the given transform.</summary>
    internal Vector4 RectIn(Transform space)
    {
        Vector4 r = new Vector4(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue);
        for (int i = 0; i < 4; i++)
        {
            Vector3 corner = new Vector3((i % 2 == 0 ? -0.5f : 0.5f) * _width, (i < 2 ? -0.5f : 0.5f) * _height, 0f);
            Vector3 p = space.InverseTransformPoint(transform.TransformPoint(corner));
            r.x = Mathf.Min(r.x, p.x); r.y = Mathf.Min(r.y, p.y);
            r.z = Mathf.Max(r.z, p.x); r.w = Mathf.Max(r.w, p.y);
        }
        return r;
    }

    /// <summary>The bounds of the active widgets under root (root's own included), in the space of the given transform; false when there are none.</summary>
    internal static bool CalculateBounds(Transform root, Transform space, out Vector4 bounds)
    {
        bounds = new Vector4(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue);
        bool any = false;
        foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>())
        {
            if (!w.enabled) continue;
            Vector4 r = w.RectIn(space);
            bounds.x = Mathf.Min(bounds.x, r.x); bounds.y = Mathf.Min(bounds.y, r.y);
            bounds.z = Mathf.Max(bounds.z, r.z); bounds.w = Mathf.Max(bounds.w, r.w);
            any = true;
        }
        if (!any) bounds = new Vector4(0f, 0f, 0f, 0f);
        return any;
    }
}

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    [SerializeField] string _text = "";
    [SerializeField] int _fontSize = 16;
    [SerializeField] Overflow _overflow = Overflow.ShrinkContent;

    public bool applyGradient;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

    public string text
    {
        get { return _text; }
        set
        {
            string v = value ?? "";
            if (_text == v) return;
            _text = v;
            ProcessText();
        }
    }

    public Overflow overflowMethod
    {
        get { return _overflow; }
        set { if (_overflow != value) { _overflow = value; ProcessText(); } }
    }

    protected override void OnSizeChanged() { ProcessText(); }

    /// <summary>Resizes the label to its printed text as its overflow method asks.</summary>
    void ProcessText()
    {
        if (_overflow != Overflow.ResizeFreely && _overflow != Overflow.ResizeHeight) return;
        UpdateNGUIText();
        if (_overflow == Overflow.ResizeFreely) NGUIText.rectWidth = NGUIText.regionWidth = 1000000;
        Vector2 size = NGUIText.CalculatePrintedSize(_text);
        if (_overflow == Overflow.ResizeFreely) _width = Mathf.CeilToInt(size.x);
        _height = Mathf.Max(Mathf.CeilToInt(size.y), _fontSize);
    }

    /// <summary>Sets NGUIText's layout settings to this label's.</summary>
    public void UpdateNGUIText()
    {
        NGUIText.fontSize = _fontSize;
        NGUIText.rectWidth = NGUIText.regionWidth = _width;
        NGUIText.rectHeight = _height;
    }

    /// <summary>The [url=...] link printed at the given world position, or null.</summary>
    public string GetUrlAtPosition(Vector3 worldPos)
    {
        UpdateNGUIText();
        Vector3 local = transform.InverseTransformPoint(worldPos);
        // the printed text starts at the top-left corner of the centred widget
        return NGUIText.GetUrlAt(_text, local.x + _width * 0.5f, _height * 0.5f - local.y);
    }
}

public class UISprite : UIWidget
{
    [SerializeField] UIAtlas _atlas;
    [SerializeField] string _spriteName;
    [SerializeField] Material _customMaterial;
    [SerializeField] float _fillAmount = 1f;

    public UIAtlas atlas { get { return _atlas; } set { _atlas = value; } }
    public string spriteName { get { return _spriteName; } set { _spriteName = value; } }
    public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }

    /// <summary>A material drawn instead of the atlas's (the game sets a desaturating one); null for the atlas's own.</summary>
    public Material CustomMaterial { get { return _customMaterial; } set { _customMaterial = value; } }

    public Material material { get { return _customMaterial != null ? _customMaterial : _atlas != null ? _atlas.spriteMaterial : null; } }

    /// <summary>Sizes the sprite to its sprite's size in the atlas.</summary>
    public void MakePixelPerfect()
    {
        UISpriteData data = _atlas != null ? _atlas.GetSprite(_spriteName) : null;
        if (data == null) return;
        width = data.width;
        height = data.height;
    }
}

[Serializable]
public class UISpriteData
{
    public string name;
    public int width;
    public int height;
}

public class UIAtlas : MonoBehaviour
{
    public Material spriteMaterial;
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public Texture texture { get { return spriteMaterial != null ? spriteMaterial.mainTexture : null; } }

    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        return spriteList.Find(s => s != null && s.name == name);
    }

    public bool ContainsSprite(string name) { return GetSprite(name) != null; }
}

/// <summary>Clips its children to baseClipRegion (centre x, y and size z, w), moved by clipOffset.</summary>
public class UIPanel : MonoBehaviour
{
    public int depth;
    public Vector4 baseClipRegion;
    public Vector2 clipOffset;

    /// <summary>The clipped area (min x, min y, max x, max y) in the panel's own space.</summary>
    internal Vector4 ClipRect
    {
        get
        {
            float cx = baseClipRegion.x + clipOffset.x, cy = baseClipRegion.y + clipOffset.y;
            return new Vector4(cx - baseClipRegion.z * 0.5f, cy - baseClipRegion.w * 0.5f, cx + baseClipRegion.z * 0.5f, cy + baseClipRegion.w * 0.5f);
        }
    }
}

public class UIRoot : MonoBehaviour { }
