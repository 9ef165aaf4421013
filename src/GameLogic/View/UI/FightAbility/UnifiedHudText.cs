/*
 * Pools floating text labels. Add reuses a hidden Entry from _unusedList or creates a new child
 * label, positions it and moves it to _showingList. Update advances each showing entry, and once
 * its time reaches its duration, hides it and returns it to the pool. Timing uses unscaled delta
 * time, so the text keeps rising while game time is slowed or paused.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 飘字：Add 的每条文字是一个 label 子节点，从 position 出发在 duration 秒内上飘 riseDistance 并淡出，结束后回收
/// </summary>
public class UnifiedHudText : MonoBehaviour
{
    public Color defaultColor = Color.white;
    public float defaultFontScale = 1f;
    public float defaultDuration = 1.5f;
    public float riseDistance = 60f;

    /// <summary>
    /// Per-label animation state: the start position, the total duration and the elapsed time.
    /// </summary>
    private class Entry
    {
        public UILabel label;
        public Vector3 position;
        public float duration;
        public float time;
    }

    private List<Entry> _showingList = new List<Entry>();
    private List<Entry> _unusedList = new List<Entry>();

    public void Add(string text, Color color, float fontScale, float duration, Vector3 position)
    {
        Entry entry;
        int count = _unusedList.Count;
        if (count > 0)
        {
            // Takes from the end of the list, so removing it does not shift the other items.
            entry = _unusedList[count - 1];
            _unusedList.RemoveAt(count - 1);
        }
        else
        {
            GameObject go = new GameObject("hudText");
            // Parenting under this object makes the localPosition set later relative to this HUD.
            go.transform.parent = transform;
            entry = new Entry { label = go.AddComponent<UILabel>() };
        }
        entry.position = position;
        entry.duration = duration;
        entry.time = 0f;
        UILabel label = entry.label;
        label.text = text;
        label.color = color;
        label.transform.localScale = Vector3.one * fontScale;
        label.transform.localPosition = position;
        label.gameObject.SetActive(true);
        _showingList.Add(entry);
    }

    private void Update()
    {
        // Iterates backwards because finished entries are removed inside the loop.
        for (int i = _showingList.Count - 1; i >= 0; --i)
        {
            Entry entry = _showingList[i];
            entry.time += Time.unscaledDeltaTime;
            // Progress t runs from 0 to 1. With duration 1.5 and 0.75 elapsed, t is 0.5, so the
            // label rises 30 of riseDistance 60 and has alpha 0.5. A zero or negative duration
            // finishes on the first Update.
            float t = entry.duration > 0f ? Mathf.Clamp01(entry.time / entry.duration) : 1f;
            entry.label.transform.localPosition = entry.position + Vector3.up * (riseDistance * t);
            entry.label.alpha = 1f - t;
            if (t >= 1f)
            {
                entry.label.gameObject.SetActive(false);
                _showingList.RemoveAt(i);
                _unusedList.Add(entry);
            }
        }
    }
}
