/*
 * Runs a single countdown through the timer manager and executes the OnTimeOutEvent callbacks when
 * it expires. _timer holds at most one pending timer, and disabling the component cancels it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 计时器触发器
/// </summary>
public class TimerTrigger : MonoBehaviour
{
    /// <summary>
    /// 触发时长
    /// </summary>
    public float duration;
    /// <summary>
    /// 时间是否缩放
    /// </summary>
    public bool timeScale;

    private float _startTime;
    private TimerEvent _timer = null;

    /// <summary>
    /// 时间到达回调
    /// </summary>
    public List<EventDelegate> OnTimeOutEvent;

    private void OnDisable()
    {
        // Forced, so the active check in StopTiming cannot skip the cancel while the object is
        // being disabled.
        StopTiming(true);
    }

    /// <summary>
    /// 开始计时
    /// </summary>
    public void StartTiming()
    {
        if (!NGUITools.GetActive(this))
        {
            return;
        }
        TimerEventMgr timermgr = Singleton<TimerEventMgr>.Instance;
        // Restarting cancels the pending timer first, so the countdown begins again from the full
        // duration.
        if (_timer != null)
        {
            timermgr.Cancel(_timer);
            _timer = null;
        }
        // timeScale true selects TimeType.Render, false selects TimeType.Game.
        _timer = timermgr.Add(duration, OnTimeOut, timeScale ? TimeType.Render : TimeType.Game);
    }

    /// <summary>
    /// 结束计时
    /// </summary>
    public void StopTiming(bool isForceStop = false)
    {
        if (!isForceStop && !NGUITools.GetActive(this))
        {
            return;
        }
        TimerEventMgr timermgr = Singleton<TimerEventMgr>.Instance;
        if (timermgr != null && _timer != null)
        {
            timermgr.Cancel(_timer);
            _timer = null;
        }
    }

    //Timer到期时间回调
    private void OnTimeOut()
    {
        // The reference is cleared before callbacks run, so a callback may call StartTiming to
        // schedule a new timer.
        if (_timer != null)
        {
            Singleton<TimerEventMgr>.Instance.Cancel(_timer);
            _timer = null;
        }
        EventDelegate.Execute(this.OnTimeOutEvent);
    }
}
