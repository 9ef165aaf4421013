/*
 * A self-contained skill bubble that owns its own repeating timer from Start to OnDestroy. Show
 * places it at position plus offset and sets full alpha, and the timer hides it once duration
 * seconds have passed.
 */
using UnityEngine;

public class SkillBubble : MonoBehaviour
{
    // 公共属性
    public UIWidget widget;
    public UIPlayTween playTween;
    public UILabel popLabel;
    public Vector3 offset;
    public float duration;

    // 私有属性
    private bool _isShowing;
    private float _popTime;
    private TimerEvent _timerEvent;

    // 访问器
    public bool IsShowing { get { return _isShowing; } }

    // 函数
    private void Start()
    {
        if (widget == null || popLabel == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("Components not bind properly!");
        }
        // The timer is created once and fires every 0.1 seconds; Tick returns at once while the
        // bubble is hidden.
        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0 ,0.1f,TimeType.Unscaled);
        Hide();
    }

    /// <summary>
    /// The timer is cancelled only when both the manager and the timer exist.
    /// </summary>
    private void OnDestroy()
    {
        TimerEventMgr _tempMgr = Singleton<TimerEventMgr>.Instance;
        if (_tempMgr != null && _timerEvent != null)
        {
            _tempMgr.Cancel(_timerEvent);
            _timerEvent = null;
        }
    }

    private void Tick()
    {
        if (!_isShowing)
        {
            return;
        }

        if (Time.time - _popTime > duration)
        {
            Hide();
        }
    }

    public void Hide()
    {
        _isShowing = false;
        widget.alpha = 0.004f;
    }

    /// <summary>
    /// Each call restarts the duration clock, so showing again while visible extends the display.
    /// </summary>
    public void Show(string skillName, Vector3 position)
    {
        _isShowing = true;
        _popTime = Time.time;
        transform.position = position + offset;
        popLabel.text = skillName;
        widget.alpha = 1;
        if (playTween != null)
        {
            playTween.Play(true);
        }
    }
}
