/*
 * Keeps active challenges by id. On a repeating unscaled timer, it drops each challenge whose time
 * is up and raises an update event for it, then recomputes the one ending soonest and raises a
 * tick event. Logout or Destroy cancels the timer and clears all state; OnStart creates the timer
 * again if none exists.
 */
using System.Collections.Generic;

/// <summary>
/// 定时演战：保存进行中的演战，每秒计时(OnLimitTimeChallengeTickEvent)，到时的移除(TimeOverRemoved)，
/// 并记下剩余时间最短的一个(MinLeftTimeChallengeId，没有为 -1)供主界面倒计时
/// </summary>
public class LimitTimeChallengeManager : GameSystem
{
    public event Callback<LimitTimeChallengeInfoIns, LimitTimeChallengeUpdateType> OnChallengeUpdateEvent;
    public event Callback OnMinLeftTimeChallengeChangedEvent;
    public event Callback OnLimitTimeChallengeTickEvent;

    private Dictionary<int, LimitTimeChallengeInfoIns> _challenges = new Dictionary<int, LimitTimeChallengeInfoIns>();
    /// <summary>
    /// A reused scratch list: expired entries are collected first because a Dictionary cannot be
    /// changed while its Values are being enumerated.
    /// </summary>
    private List<LimitTimeChallengeInfoIns> _timeOverList = new List<LimitTimeChallengeInfoIns>();
    private int _minLeftTimeChallengeId = -1;
    private TimerEvent _timerEvent;

    public int MinLeftTimeChallengeId
    {
        get { return _minLeftTimeChallengeId; }
        private set
        {
            // Listeners hear only real changes.
            if (_minLeftTimeChallengeId == value) { return; }
            _minLeftTimeChallengeId = value;
            if (OnMinLeftTimeChallengeChangedEvent != null) { OnMinLeftTimeChallengeChangedEvent(); }
        }
    }

    public override void OnStart(bool isInit)
    {
        if (_timerEvent == null)
        {
            // Created once; later OnStart calls keep the existing timer.
            _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1, TimeType.Unscaled);
        }
    }

    public override void OnLogout()
    {
        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
        _challenges.Clear();
        // Goes through the setter, so listeners hear the reset unless the value was already -1.
        MinLeftTimeChallengeId = -1;
    }

    public override void Destroy()
    {
        OnLogout();
    }

    /// <summary>演战剩余的秒数，不在进行中为 0</summary>
    public int GetChallengeLeftTime(int challengeId)
    {
        LimitTimeChallengeInfoIns info = null;
        if (!_challenges.TryGetValue(challengeId, out info))
        {
            return 0;
        }
        return info.LeftTime;
    }

    private void Tick()
    {
        // With no challenges, the tick event is not raised either.
        if (_challenges.Count == 0)
        {
            return;
        }

        _timeOverList.Clear();
        foreach (LimitTimeChallengeInfoIns info in _challenges.Values)
        {
            if (info.LeftTime <= 0)
            {
                _timeOverList.Add(info);
            }
        }

        for (int i = 0; i < _timeOverList.Count; i++)
        {
            LimitTimeChallengeInfoIns info = _timeOverList[i];
            _challenges.Remove(info.Id);
            if (OnChallengeUpdateEvent != null) { OnChallengeUpdateEvent(info, LimitTimeChallengeUpdateType.TimeOverRemoved); }
        }

        UpdateMinLeftTimeChallenge();

        if (OnLimitTimeChallengeTickEvent != null) { OnLimitTimeChallengeTickEvent(); }
    }

    private void UpdateMinLeftTimeChallenge()
    {
        int minId = -1;
        // On a tie, the first entry met in dictionary order is kept. For example, end times 50 and
        // 30 pick the id that ends at 30.
        float minEndTime = float.MaxValue;
        foreach (LimitTimeChallengeInfoIns info in _challenges.Values)
        {
            if (info.EndTime < minEndTime)
            {
                minEndTime = info.EndTime;
                minId = info.Id;
            }
        }
        MinLeftTimeChallengeId = minId;
    }
}
