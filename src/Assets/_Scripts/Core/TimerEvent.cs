/*
 * Runs one scheduled callback for the timer manager, which calls Fire once its clock reaches
 * _fireTime. Each Fire either marks the event finished or moves the next fire time on by one
 * interval. Cancelling or finishing makes IsDone true, and the manager drops done events on its
 * next Update.
 */
using UnityEngine;

/// <summary>
/// 定时事件：由 TimerEventMgr 创建，在 delay 秒后触发，之后每隔 interval 秒再触发，共触发 max 次（max 为 0 时一直重复）。
/// 取消后不再触发。
/// </summary>
public class TimerEvent
{
    private readonly int _id;
    private readonly Callback _callback;
    private readonly Callback<object> _paramCallback;
    private readonly object _param;
    private readonly Callback _completeCallback;
    private readonly int _max;
    private readonly float _interval;
    private readonly TimeType _timeType;
    /// <summary>
    /// Absolute time on this event's own clock; it grows by exactly one interval per firing, so a
    /// late frame does not push later firings back.
    /// </summary>
    private float _fireTime;
    private int _firedCount;
    private bool _isCancelled;
    private bool _isFinished;

    internal TimerEvent(int id, float fireTime, Callback callback, Callback<object> paramCallback, object param,
        Callback completeCallback, int max, float interval, TimeType timeType)
    {
        _id = id;
        _fireTime = fireTime;
        _callback = callback;
        _paramCallback = paramCallback;
        _param = param;
        _completeCallback = completeCallback;
        _max = max;
        _interval = interval;
        _timeType = timeType;
    }

    internal int Id {
        get { return _id; }
    }

    internal float FireTime {
        get { return _fireTime; }
    }

    internal TimeType TimeType {
        get { return _timeType; }
    }

    internal bool IsDone {
        get { return _isCancelled || _isFinished; }
    }

    /// <summary>
    /// 距下一次触发还剩的秒数，事件结束或取消后为 0
    /// </summary>
    public float DurationLeft {
        // Example: fire time 12.0 with the clock at 11.2 gives 0.8; an overdue event gives 0,
        // never a negative value.
        get { return IsDone ? 0f : Mathf.Max(0f, _fireTime - TimerEventMgr.GetTime(_timeType)); }
    }

    /// <summary>
    /// 取消事件，之后不再触发（包括完成回调）。
    /// </summary>
    public void Cancel()
    {
        _isCancelled = true;
    }

    /// <summary>
    /// 触发一次；达到次数后调用完成回调，否则排到下一个间隔。
    /// </summary>
    internal void Fire()
    {
        if (IsDone) {
            return;
        }

        // Count and schedule change before the callbacks run, so a callback reading DurationLeft
        // already sees the next firing. Example: max 3 finishes on the third call; max 0 never
        // finishes and repeats until cancelled.
        _firedCount++;
        if (_max > 0 && _firedCount >= _max) {
            _isFinished = true;
        } else {
            _fireTime += _interval;
        }

        if (_callback != null) {
            _callback();
        }
        if (_paramCallback != null) {
            _paramCallback(_param);
        }

        // A callback that cancels the event during this same call suppresses the completion
        // callback.
        if (_isFinished && !_isCancelled && _completeCallback != null) {
            _completeCallback();
        }
    }
}
