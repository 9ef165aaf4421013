/*
 * Holds pending TimerEvents and, on each Update, fires those that are due on their own clock,
 * earliest fire time first. Every Add overload goes through AddEvent, which gives the event an
 * increasing id and an absolute fire time of now plus delay. Callers keep the returned event to
 * cancel it or read the time left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 定时事件管理器：在每帧的 Update 中按时间先后触发到期的 TimerEvent。
/// TimeType.Unscaled 按不受 timeScale 影响的时间计时（暂停时也走），Scaled 和 Fixed 按游戏时间计时。
/// </summary>
public class TimerEventMgr : Singleton<TimerEventMgr>
{
    private List<TimerEvent> _eventList = new List<TimerEvent>();
    private List<TimerEvent> _dueList = new List<TimerEvent>();
    /// <summary>
    /// Pre-incremented in AddEvent, so the first id is 1; ids break ties between equal fire times.
    /// </summary>
    private int _nextId;

    /// <summary>
    /// delay 秒后触发一次
    /// </summary>
    public TimerEvent Add(float delay, Callback callback, TimeType type)
    {
        // max 1 ends the event after one firing, so the interval passed here is never used.
        return AddEvent(delay, callback, null, null, null, 1, delay, type);
    }

    /// <summary>
    /// delay 秒后触发，带一个参数
    /// </summary>
    public TimerEvent Add(float delay, Callback<object> callback, object param, TimeType type)
    {
        return AddEvent(delay, null, callback, param, null, 1, delay, type);
    }

    /// <summary>
    /// delay 秒后触发，之后每隔 delay 秒再触发，共 max 次（max 为 0 时一直重复）
    /// </summary>
    public TimerEvent Add(float delay, Callback callback, int max, TimeType type)
    {
        return AddEvent(delay, callback, null, null, null, max, delay, type);
    }

    /// <summary>
    /// delay 秒后触发，之后每隔 interval 秒再触发，共 max 次（max 为 0 时一直重复）
    /// </summary>
    public TimerEvent Add(float delay, Callback callback, int max, float interval, TimeType type)
    {
        return AddEvent(delay, callback, null, null, null, max, interval, type);
    }

    /// <summary>
    /// 同上，触发完 max 次后调用 complete；interval 小于 0 时用 delay 作间隔
    /// </summary>
    public TimerEvent Add(float delay, Callback callback, Callback complete, int max, float interval, TimeType type)
    {
        return AddEvent(delay, callback, null, null, complete, max, interval, type);
    }

    /// <summary>
    /// 取消事件，之后不再触发
    /// </summary>
    public void Cancel(TimerEvent timerEvent)
    {
        if (timerEvent != null) {
            timerEvent.Cancel();
        }
    }

    TimerEvent AddEvent(float delay, Callback callback, Callback<object> paramCallback, object param,
        Callback complete, int max, float interval, TimeType type)
    {
        // A negative interval reuses the delay: delay 2 with interval -1 repeats every 2 seconds.
        if (interval < 0f) {
            interval = delay;
        }
        TimerEvent timerEvent = new TimerEvent(++_nextId, GetTime(type) + delay, callback, paramCallback, param,
            complete, max, interval, type);
        _eventList.Add(timerEvent);
        return timerEvent;
    }

    internal static float GetTime(TimeType type)
    {
        switch (type) {
        // Every other type, Fixed included, reads the scaled game time.
        case TimeType.Unscaled:
            return Time.unscaledTime;
        default:
            return Time.time;
        }
    }

    void Update()
    {
        _eventList.RemoveAll(e => e.IsDone);

        // 只触发本帧开始时已到期的事件，回调中新加的事件等到下一帧
        _dueList.Clear();
        for (int i = 0; i < _eventList.Count; ++i) {
            TimerEvent timerEvent = _eventList[i];
            // An event is added here at most once per Update, even if several intervals have
            // passed; the catch-up firings come on later frames.
            if (timerEvent.FireTime <= GetTime(timerEvent.TimeType)) {
                _dueList.Add(timerEvent);
            }
        }
        _dueList.Sort(CompareFireTime);

        for (int i = 0; i < _dueList.Count; ++i) {
            try {
                // Fire returns early for events already done, so one cancelled by an earlier
                // callback in this loop does not run; the try keeps one throwing callback from
                // stopping the rest.
                _dueList[i].Fire();
            } catch (Exception e) {
                Debug.LogException(e);
            }
        }
        _dueList.Clear();
    }

    static int CompareFireTime(TimerEvent a, TimerEvent b)
    {
        int result = a.FireTime.CompareTo(b.FireTime);
        // Equal fire times fall back to creation order.
        return result != 0 ? result : a.Id.CompareTo(b.Id);
    }
}
