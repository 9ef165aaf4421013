// Stand-in for NGUI's NGUIText and NGUITools. NGUIText lays text out with a plain font model (a wide
// character is fontSize wide, any other half of it; a line is fontSize + spacingY high) and knows
// NGUI's [..] markup; NGUITools does the hierarchy helpers.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public static class NGUIText
{
    public static int fontSize = 16;
    public static float spacingY;
    public static int rectWidth = 1000000;
    public static int rectHeight = 1000000;
    public static int regionWidth = 1000000;

    static readonly Regex _symbol = new Regex(@"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bius]|/?sub|/?sup|/?c|url=[^\]]*|/url)\]");

    /// <summary>The text without NGUI's markup ([ff0000], [-], [b], [url=...] and the like).</summary>
    public static string StripSymbols(string text)
    {
        return text == null ? null : _symbol.Replace(text, "");
    }

    public static Vector2 CalculatePrintedSize(string text)
    {
        List<List<Glyph>> lines = Layout(text);
        float w = 0f;
        foreach (List<Glyph> line in lines) if (line.Count > 0) w = Mathf.Max(w, line[line.Count - 1].x + line[line.Count - 1].width);
        return new Vector2(w, lines.Count * LineHeight - (lines.Count > 0 ? spacingY : 0f));
    }

    /// <summary>The link under a point given from the top-left corner of the printed text (y grows downwards).</summary>
    internal static string GetUrlAt(string text, float x, float y)
    {
        if (x < 0f || y < 0f) return null;
        List<List<Glyph>> lines = Layout(text);
        int row = Mathf.FloorToInt(y / LineHeight);
        if (row >= lines.Count) return null;
        foreach (Glyph g in lines[row]) if (x >= g.x && x < g.x + g.width) return g.url;
        return null;
    }

    /// <summary>How many lines the text takes at regionWidth.</summary>
    internal static int CountLines(string text) { return Layout(text).Count; }

    static float LineHeight { get { return fontSize + spacingY; } }

    struct Glyph
    {
        public float x;
        public float width;
        public string url;
    }

    /// <summary>Breaks the visible characters into lines no wider than regionWidth.</summary>
    static List<List<Glyph>> Layout(string text)
    {
        List<List<Glyph>> lines = new List<List<Glyph>>();
        if (string.IsNullOrEmpty(text)) return lines;
        List<Glyph> line = new List<Glyph>();
        lines.Add(line);
        float x = 0f, maxWidth = Mathf.Min(rectWidth, regionWidth);
        string url = null;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c == '[')
            {
                Match m = _symbol.Match(text, i);
                if (m.Success && m.Index == i)
                {
                    if (m.Value.StartsWith("[url=")) url = m.Value.Substring(5, m.Value.Length - 6);
                    else if (m.Value == "[/url]") url = null;
                    i += m.Length - 1;
                    continue;
                }
            }
            if (c == '\n')
            {
                line = new List<Glyph>();
                lines.Add(line);
                x = 0f;
                continue;
            }
            float w = c >= 0x2E80 ? fontSize : fontSize * 0.5f;
            if (x + w > maxWidth && line.Count > 0)
            {
                line = new List<Glyph>();
                lines.Add(line);
                x = 0f;
            }
            line.Add(new Glyph { x = x, width = w, url = url });
            x += w;
        }
        return lines;
    }
}

public static class NGUITools
{
    /// <summary>Instantiates the prefab under the parent, at the parent's origin and on its layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        if (parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>Puts an existing object under the parent, keeping its local placement, on the parent's layer.</summary>
    public static void AttachChild(GameObject parent, GameObject child)
    {
        if (parent == null || child == null) return;
        child.transform.SetParent(parent.transform, false);
        child.layer = parent.layer;
    }

    public static bool GetActive(Behaviour mb)
    {
        return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
    }

    /// <summary>The camera that draws the given layer.</summary>
    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        foreach (Camera cam in Object.FindObjectsOfType<Camera>())
            if ((cam.cullingMask & mask) != 0) return cam;
        return null;
    }
}
