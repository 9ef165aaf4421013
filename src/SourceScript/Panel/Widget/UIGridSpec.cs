/*
 * Extends UIGrid so children can appear one by one. Reposition lays them out through the base
 * class; when delayTime is positive it then hides them and keeps them in _delayList. Update counts
 * down unscaled time and calls ShowNext every delayTime seconds; ShowNext activates the next child
 * and, after the last, clears the list and raises both finish callbacks. PauseReposition and
 * ResumeReposition set _pauseLeftTime, which Update either counts down or, when it is negative,
 * holds indefinitely.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏自己的网格：同 UIGrid 按行(列)把子节点排进格子，排序方式 sorting(Custom 用 onCustomSort)。
/// delayTime 大于 0 时是延迟排列：Reposition 排好位置后先隐藏这些子节点，再每隔 delayTime 秒按顺序显示一个
/// (显示时 IsRepositioning 为真，可由 UIGridSpecControl 暂停、继续)；排完(延迟为 0 时立即)发出 onReposition 和 OnFinishDelayReposition。
/// MaxPerLine 可在运行时改，DefaultMaxPerLine 是面板上设的每行个数。
/// </summary>
public class UIGridSpec : UIGrid
{
    public delegate void OnReposition();

    public float delayTime;                         //逐个显示的间隔(秒)，0 为立即排列

    [NonSerialized] public OnReposition onReposition;

    public event Callback OnFinishDelayReposition;

    private int _defaultMaxPerLine;
    private bool _isRepositioning;
    private List<Transform> _delayList = new List<Transform>();
    private int _delayIndex;
    private float _nextShowTime;
    private float _pauseLeftTime;                   //暂停剩余时间，小于 0 为一直暂停到 ResumeReposition

    public int DefaultMaxPerLine
    {
        get { return _defaultMaxPerLine; }
    }

    public int MaxPerLine
    {
        get { return maxPerLine; }
        set { maxPerLine = value; }
    }

    public bool IsRepositioning
    {
        get { return _isRepositioning; }
    }

    private void Awake()
    {
        // Captured before any code can change MaxPerLine, so DefaultMaxPerLine reports the
        // inspector value.
        _defaultMaxPerLine = maxPerLine;
    }

    private void Start()
    {
        if (!_isRepositioning)
        {
            Reposition(); // a delayed reposition begun before Start goes on
        }
    }

    private void Update()
    {
        if (!_isRepositioning)
        {
            return;
        }
        // Any non-zero pause stops the showing. A positive pause counts down to 0 and showing
        // resumes on the following frame; a negative one never changes on its own.
        if (_pauseLeftTime != 0f)
        {
            if (_pauseLeftTime > 0f)
            {
                _pauseLeftTime = Mathf.Max(0f, _pauseLeftTime - Time.unscaledDeltaTime);
            }
            return;
        }
        _nextShowTime -= Time.unscaledDeltaTime;
        if (_nextShowTime <= 0f)
        {
            // The first child appears on the first unpaused frame because Reposition sets
            // _nextShowTime to 0. For example, 5 children with delayTime 0.2 are all shown about
            // 0.8 s later.
            _nextShowTime = delayTime;
            ShowNext();
        }
    }

    /// <summary>
    /// 排列子节点(延迟排列时逐个显示)
    /// </summary>
    public override void Reposition()
    {
        base.Reposition();
        List<Transform> list = UILayout.Children(transform, hideInactive, (int)sorting, onCustomSort);
        // With no delay or no children the pass finishes at once, and the callbacks fire
        // synchronously inside Reposition.
        if (delayTime <= 0f || list.Count == 0)
        {
            _isRepositioning = false;
            FinishReposition();
            return;
        }

        _delayList.Clear();
        _delayList.AddRange(list);
        for (int i = 0; i < _delayList.Count; ++i)
        {
            _delayList[i].gameObject.SetActive(false);
        }
        _delayIndex = 0;
        // A new pass clears any pause left over from the previous one.
        _pauseLeftTime = 0f;
        _nextShowTime = 0f;
        _isRepositioning = true;
    }

    /// <summary>
    /// 暂停延迟排列，time 秒后继续；time 小于 0 时一直暂停到 ResumeReposition
    /// </summary>
    public void PauseReposition(float time)
    {
        _pauseLeftTime = time;
    }

    public void ResumeReposition()
    {
        _pauseLeftTime = 0f;
    }

    private void ShowNext()
    {
        _delayList[_delayIndex++].gameObject.SetActive(true);
        if (_delayIndex < _delayList.Count)
        {
            return;
        }
        _delayList.Clear();
        _isRepositioning = false;
        FinishReposition();
    }

    private void FinishReposition()
    {
        if (onReposition != null)
        {
            onReposition();
        }
        if (OnFinishDelayReposition != null)
        {
            OnFinishDelayReposition();
        }
    }
}
