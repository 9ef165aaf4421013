/*
 * Shows a text notice each time its OpenClosePanel starts opening, then closes it again after a
 * delay. The open parameter becomes the label text. At most one timer is kept in _timerEvent, so
 * each reopening restarts the countdown.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class PopNotice : MonoBehaviour
{
    //这个类用来显示提示信息

    public UILabel noticeText;
    private OpenClosePanel _openClose;
    /// <summary>
    /// Seconds before the notice closes itself. A value of -1 turns automatic closing off.
    /// </summary>
    public int auotHideSec = 2;
    private TimerEvent _timerEvent;

    void Awake()
    {
        if (noticeText == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("PopNotice bind error");
            return;
        }
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnPanelStartOpen;
    }


    void OnPanelStartOpen(object param)
    {
        noticeText.text = Convert.ToString(param);
        // The pending timer is cancelled first. A notice opened again before its delay ends then
        // gets a full new delay instead of closing early.
        if (_timerEvent != null)
        {
            if (_timerEvent != null)
            {
                TimerEventMgr.Instance.Cancel(_timerEvent);
                _timerEvent = null;
            }
        }
        if (auotHideSec != -1)
        {
            _timerEvent = TimerEventMgr.Instance.Add(auotHideSec, AutoClosePanel, TimeType.Unscaled);
        }   
    }

    void AutoClosePanel()
    {
        if (_timerEvent != null)
        {
            if (_timerEvent != null)
            {
                TimerEventMgr.Instance.Cancel(_timerEvent);
                _timerEvent = null;
            }
        }
        if (_openClose != null)
        {
            _openClose.Close(false);
        }
    }
}
