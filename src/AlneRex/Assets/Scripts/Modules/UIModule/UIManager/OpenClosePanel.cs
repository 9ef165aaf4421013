/*
 * Drives a UI panel's open and close lifecycle and reports each step to UIManager and to the
 * panel's own scripts. Awake registers the panel with UIManager by type. Start either opens the
 * panel at once or, at the end of that frame, deactivates it if nothing opened it. Open and Close
 * flip _isOpened immediately and notify UIManager and the start events. They then either finish at
 * once or hand off to Update, which scales the transform between tweenStartScale and the original
 * scale and calls FinishOpen or FinishClose when the tween ends.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 界面的打开/关闭：挂在每个界面的根节点上，界面的逻辑脚本监听它的打开、关闭事件。
/// Awake 时按 panelType 登记到 UIManager，OnDestroy 时注销；Start 的那一帧结束时没打开的界面关闭，关闭的界面不激活(SetActive(false))。
/// 打开/关闭可带缩放动画(tween)，动画结束后发出 Finished 事件。
/// </summary>
public class OpenClosePanel : MonoBehaviour
{
    private enum TweenState
    {
        None,
        Opening,
        Closing,
    }

    public PanelType panelType = PanelType.None;
    public PanelGroup panelGroup = PanelGroup.Default;
    /// <summary>
    /// When true, the panel opens itself in Start and reopens with its parent panel.
    /// </summary>
    public bool isInitialOpened = false;
    // 打开/关闭动画的时长(秒，不受 timeScale 影响)和起始缩放
    public float tweenDuration = 0.2f;
    public float tweenStartScale = 0.8f;

    public event Callback<object> OnOpenStartEvent;
    public event Callback OnOpenFinishedEvent;
    public event Callback OnCloseStartEvent;
    public event Callback OnCloseFinishedEvent;

    private UIPanel _panel;
    private UIManager _uiManager;
    /// <summary>
    /// The panel passed to Open by the caller, or null when none was given.
    /// </summary>
    private OpenClosePanel _prePanel;
    /// <summary>
    /// Set as soon as Open or Close begins, before any tween finishes.
    /// </summary>
    private bool _isOpened = false;
    /// <summary>
    /// Set in Start; IsValidToOpen and the sub-panel reopen in Open both require it.
    /// </summary>
    private bool _isStarted = false;
    private TweenState _tweenState = TweenState.None;
    /// <summary>
    /// Seconds elapsed in the running tween, counted in unscaled time.
    /// </summary>
    private float _tweenTime;
    /// <summary>
    /// Captured in Awake; tweens multiply this, so a scale set in the editor is kept.
    /// </summary>
    private Vector3 _originalScale = Vector3.one;

    #region Properties

    public PanelType PanelType
    {
        get { return panelType; }
    }

    public PanelGroup PanelGroup
    {
        get { return panelGroup; }
    }

    public UIPanel Panel
    {
        get { return _panel; }
    }

    public OpenClosePanel PrePanel
    {
        get { return _prePanel; }
    }

    public bool IsOpened
    {
        get { return _isOpened; }
    }

    /// <summary>已登记到 UIManager，且所在的 UI 组是激活的</summary>
    public bool IsValidToOpen
    {
        get
        {
            // Checking this == null uses Unity's overloaded comparison to catch a destroyed
            // component.
            if (!_isStarted || this == null)
            {
                return false;
            }
            Transform parent = transform.parent;
            return parent == null || parent.gameObject.activeInHierarchy;
        }
    }

    #endregion

    // 实例化后立即登记，UIManager.OpenPanel 加载界面后马上就能找到它(下一帧 Start 之后再打开)
    void Awake()
    {
        _panel = GetComponent<UIPanel>();
        _originalScale = transform.localScale;
        if (panelType != PanelType.None)
        {
            _uiManager = Singleton<UIManager>.Instance;
            _uiManager.RegisterPanel(panelType, this);
        }
    }

    IEnumerator Start()
    {
        _isStarted = true;
        // Open may already have been called between Awake and Start, in which case nothing more is
        // done here.
        if (_isOpened)
        {
            yield break;
        }
        if (isInitialOpened)
        {
            Open(true);
        }
        else
        {
            // 界面的逻辑脚本在它们的 Start 里订阅打开界面的事件，这一帧结束时再关闭
            yield return new WaitForEndOfFrame();
            // Checked again because a script may have opened the panel during that frame.
            if (!_isOpened)
            {
                gameObject.SetActive(false);
            }
        }
    }

    void OnDestroy()
    {
        // Only panels with a type were registered, and only those hold _uiManager.
        if (_uiManager != null)
        {
            _uiManager.UnregisterPanel(panelType, this);
            _uiManager = null;
        }
    }

    void Update()
    {
        if (_tweenState == TweenState.None)
        {
            return;
        }

        // Unscaled time keeps tweens moving even when timeScale is 0.
        _tweenTime += Time.unscaledDeltaTime;
        // A zero duration jumps straight to the end; with duration 0.2 and 0.1 s elapsed, t is 0.5
        // and an opening panel is at scale 0.9 of the original.
        float t = tweenDuration > 0 ? Mathf.Clamp01(_tweenTime / tweenDuration) : 1f;
        float from = _tweenState == TweenState.Opening ? tweenStartScale : 1f;
        float to = _tweenState == TweenState.Opening ? 1f : tweenStartScale;
        transform.localScale = _originalScale * Mathf.Lerp(from, to, t);
        if (t < 1f)
        {
            return;
        }

        // The state is cleared before each finish call, so a handler that opens or closes again
        // starts from None.
        if (_tweenState == TweenState.Opening)
        {
            _tweenState = TweenState.None;
            FinishOpen();
        }
        else
        {
            _tweenState = TweenState.None;
            FinishClose();
        }
    }

    #region Open / Close

    public void OpenPanel()
    {
        Open(false, null, null);
    }

    public void ClosePanel()
    {
        Close(false);
    }

    public void Open(bool noTween = false, object param = null, OpenClosePanel prePanel = null)
    {
        _prePanel = prePanel;
        // Set before activation and the events, so handlers see the panel as open and a Close from
        // them takes effect.
        _isOpened = true;
        gameObject.SetActive(true);

        UIManager uiMgr = Singleton<UIManager>.Instance;
        if (uiMgr != null)
        {
            uiMgr.OnPanelStartOpen(this);
        }
        if (OnOpenStartEvent != null)
        {
            OnOpenStartEvent(param);
        }

        // 打开开始事件里可能又关闭了界面
        if (!_isOpened)
        {
            return;
        }
        // 随界面一起打开的子界面(isInitialOpened)被关闭所有界面(切换关卡时)关掉后，随它再打开
        foreach (OpenClosePanel sub in GetComponentsInChildren<OpenClosePanel>(true))
        {
            // Only sub-panels that have already started are reopened; unstarted ones open
            // themselves in their own Start.
            if (sub != this && sub.isInitialOpened && sub._isStarted && !sub._isOpened) sub.Open(true);
        }

        if (noTween || tweenDuration <= 0)
        {
            _tweenState = TweenState.None;
            transform.localScale = _originalScale;
            FinishOpen();
        }
        else
        {
            // Reversing a close mid-way mirrors the elapsed time: 0.05 s into a 0.2 s close (scale
            // 0.95) resumes opening at 0.15 s, which is also scale 0.95.
            _tweenTime = _tweenState == TweenState.Closing ? tweenDuration - _tweenTime : 0f;
            _tweenState = TweenState.Opening;
            transform.localScale = _originalScale * tweenStartScale;
        }
    }

    public void Close(bool noTween = false)
    {
        // Closing a panel that is already closed does nothing, so repeated calls don't re-send
        // events.
        if (!_isOpened)
        {
            return;
        }
        _isOpened = false;

        UIManager uiMgr = Singleton<UIManager>.Instance;
        if (uiMgr != null)
        {
            uiMgr.OnPanelStartClose(this);
        }
        if (OnCloseStartEvent != null)
        {
            OnCloseStartEvent();
        }

        // An inactive hierarchy gets no Update calls, so its tween could never finish; such panels
        // close at once.
        if (noTween || tweenDuration <= 0 || !gameObject.activeInHierarchy)
        {
            _tweenState = TweenState.None;
            FinishClose();
        }
        else
        {
            // Same mirroring as in Open, so a close interrupting an open continues from the
            // current scale.
            _tweenTime = _tweenState == TweenState.Opening ? tweenDuration - _tweenTime : 0f;
            _tweenState = TweenState.Closing;
        }
    }

    private void FinishOpen()
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        if (uiMgr != null)
        {
            uiMgr.OnPanelFinishOpen(this);
        }
        if (OnOpenFinishedEvent != null)
        {
            OnOpenFinishedEvent();
        }
    }

    private void FinishClose()
    {
        // Restores the scale before deactivating, so a closed panel is left at its original size.
        transform.localScale = _originalScale;
        gameObject.SetActive(false);

        UIManager uiMgr = Singleton<UIManager>.Instance;
        if (uiMgr != null)
        {
            uiMgr.OnPanelFinishClose(this);
        }
        if (OnCloseFinishedEvent != null)
        {
            OnCloseFinishedEvent();
        }
    }

    #endregion
}
