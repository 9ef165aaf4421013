/*
 * Tracks the player's quiz activity on the client. Server info messages fill in the current
 * question, progress counters, reward states and relative countdowns. The countdowns are stored as
 * absolute deadlines, and Tick turns them back into remaining seconds. Property setters raise
 * events so listeners can redraw. The activity counts as unlocked only when the player's level
 * meets the exam setting and the over countdown is still above zero. Answer, reset and
 * reward-claim requests are checked locally and then sent to the server, and claimed rewards come
 * back through the reward result message.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnswerMgr : GameSystem
{
    public event Callback TickEvent;
    public event Callback InitAnswerInfoEvent;
    public event Callback<List<ItemInfo>> AnswerRewardEvent;
    public event Callback CanGetRewardStateChangedEvent;
    /// <summary>
    /// Listeners receive the previous question id, not the new one, because the AnswerId setter
    /// passes the value captured before assignment.
    /// </summary>
    public event Callback<int> AnswerKeyChangedEvent;
    public event Callback AnswerStateChangedEvent;
    /// <summary>
    /// Stored as ints in AnswerRewardState.State and cast back in GetRewardState, so these numeric
    /// values must match what the server sends.
    /// </summary>
    public enum RewardState
    {
        NotReach = 0,
        Reach = 1,
        Rewarded = 2,
    }

    public enum ResetResult
    {
        Success = 0,
        NoTimes = 1,
        NoSoul = 2,
    }

    /// <summary>
    /// Raises AnswerStateChangedEvent only when the value actually flips, so repeated assignments
    /// from Tick and ResAnswerInfo do not spam listeners.
    /// </summary>
    public bool CanAnswer
    {
        get { return _canAnswer; }
        private set
        {
            if (_canAnswer == value) { return; }
            _canAnswer = value;
            if (AnswerStateChangedEvent != null) { AnswerStateChangedEvent(); }
        }
    }

    public int LastKey { get { return _lastKey; } }
    public List<AnswerRewardState> RewardStateList { get { return _rewardStateList; } }
    public bool CanGetReward
    {
        get { return _canGetReward; }
        private set
        {
            if (_canGetReward == value) { return; }
            _canGetReward = value;
            if (CanGetRewardStateChangedEvent != null) { CanGetRewardStateChangedEvent(); }
        }
    }

    /// <summary>
    /// The setter forwards the raw value to the unlock manager, while UpdateSystemUnlockState also
    /// requires the over countdown to be above zero.
    /// </summary>
    public bool IsSystemUnlock
    {
        get { return _isSystemUnlock; }
        set
        {
            _isSystemUnlock = value;
            Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Answer, value);
        }
    }
    public int AnswerId
    {
        get { return _answerId; }
        private set
        {
            int oldAnswerId = _answerId;
            _answerId = value;
            // The key list is rebuilt only for a positive id that differs from the old one, so a
            // repeated or zero id keeps the current shuffled order.
            if (_answerId > 0 && oldAnswerId != _answerId)
            {
                _answerKeyList.Clear();
                ExamQuestionConfig questionConfig = Singleton<ConfigManager>.Instance.ExamQuestionConfig.GetConfigById(_answerId);
                _answerKeyList.Add(questionConfig.Right);
                _answerKeyList.Add(questionConfig.Wrong1);
                _answerKeyList.Add(questionConfig.Wrong2);
                _answerKeyList.Add(questionConfig.Wrong3);
                // Each position is swapped with a random position anywhere in the list, so the
                // right answer's slot varies; for example, [R,W1,W2,W3] with a first pick of 2
                // becomes [W2,W1,R,W3] before the next swap.
                for (int i = 0; i < _answerKeyList.Count; i++)
                {
                    int index = Random.Range(0, _answerKeyList.Count);
                    int tempKey = _answerKeyList[index];
                    _answerKeyList[index] = _answerKeyList[i];
                    _answerKeyList[i] = tempKey;
                }
            }
            // This fires on every assignment, even when the id is unchanged and the keys were not
            // rebuilt.
            if (AnswerKeyChangedEvent != null) { AnswerKeyChangedEvent(oldAnswerId); }
        }

    }
    public List<int> AnswerKeyList{get { return _answerKeyList; }}
    public int RightNum{get { return _rightNum; }}
    public int AnswerNumber{get { return _answerNumber; }}
    public int Round{ get{ return _round; } }
    public float AnswerLeftTime { get { return _answerLeftTime; } }

    private int _answerId;
    private int _rightNum;
    private int _answerNumber;
    private int _round;
    private int _lastKey;
    private TimerEvent _timerEvent;
    private bool _isSystemUnlock;
    private bool _canGetReward;
    /// <summary>
    /// The fields without "Left" hold absolute deadlines on TimeManager.SystemTime, and the "Left"
    /// fields hold the seconds remaining, recomputed by Tick.
    /// </summary>
    private float _answerTime;
    private float _answerLeftTime;
    private float _overTime;
    private float _overLeftTime;
    private float _openTime;
    private float _openLeftTime;
    private bool _canAnswer;

    private List<AnswerRewardState> _rewardStateList = new List<AnswerRewardState>();
    private List<int> _answerKeyList  = new List<int>();
    /// <summary>
    /// These subscriptions and the timer are undone in Destroy; without that, the handlers would
    /// keep running on a destroyed manager.
    /// </summary>
    public AnswerMgr()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResAnswerInfoMessage += ResAnswerInfo;
        protocol.OnResRewardResultMessage += OnResRewardResultMsg;
        Singleton<GameManager>.Instance.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1, TimeType.Unscaled);
    }

    public override void Init()
    {
        // Seeds one NotReach entry per configured reward so lookups work before the first server
        // info; ResAnswerInfo later replaces the whole list object.
        _rewardStateList.Clear();
        List<ExamRewardConfig> configList = Singleton<ConfigManager>.Instance.ExamRewardConfig.ConfigList;
        for (int i = 0; i < configList.Count; i++)
        {
            AnswerRewardState rewardState = new AnswerRewardState();
            rewardState.Id = configList[i].ID;
            rewardState.State = (int)RewardState.NotReach;
            _rewardStateList.Add(rewardState);
        }
    }

    public override void Destroy()
    {
        UnityNetWork unityNetWork = Singleton<UnityNetWork>.Instance;
        if (unityNetWork != null)
        {
            unityNetWork.Protocol.OnResAnswerInfoMessage -= ResAnswerInfo;
            unityNetWork.Protocol.OnResRewardResultMessage -= OnResRewardResultMsg;
        }
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
    }

    public override void OnLogin(bool isInit)
    {
        // Backing fields are written directly rather than through the properties, so no change
        // events fire during login.
        if (!isInit) { return; }
        _isSystemUnlock = false;
        _canAnswer = false;
        _canGetReward = false;
    }

    public override void OnStart(bool isInit)
    {
        if (!isInit) { return; }
        // The change value is ignored by the handler; passing Level just makes it evaluate the
        // player's current level once at start.
        OnPlayerAttributeChanged(PlayerAttributeType.Level,0);
    }


    private float OverLeftTime 
    {
        get { return _overLeftTime; }
        set
        {
            // Once the value is clamped to zero, Tick's check against zero skips further updates,
            // so the unlock state is recomputed only while time remains.
            if(_overLeftTime == value) { return; }

            _overLeftTime = Mathf.Max(0,value);
            UpdateSystemUnlockState();         
        }
    }
    public float OpenLeftTimetKey
    {
        get { return _openLeftTime; }
        set
        {
            _openLeftTime = value;
        }
    }

    /// <summary>
    /// Each countdown is refreshed only while it is above zero. For example, with _answerTime 1030
    /// and SystemTime 1010, _answerLeftTime becomes 20.
    /// </summary>
    private void Tick()
    {
        if (!_isSystemUnlock) { return; }

        float curTime = Singleton<TimeManager>.Instance.SystemTime;
        if (OverLeftTime > 0)
        {
            OverLeftTime = _overTime - curTime;
        }
        if (OpenLeftTimetKey > 0)
        {
            OpenLeftTimetKey = _openTime - curTime;
        }
        if (_answerLeftTime > 0)
        {
            _answerLeftTime = Mathf.Max(0, _answerTime - curTime);
            // When the answer countdown reaches 0, CanAnswer turns false and
            // AnswerStateChangedEvent fires.
            CanAnswer = _answerLeftTime > 0;
        }
        if (TickEvent != null) { TickEvent(); }
    }

    private void ResAnswerInfo(Message msg)
    {
        ResAnswerInfoMessage messageInfo = msg as ResAnswerInfoMessage;
        _answerNumber = messageInfo.AnswerNumber;
        _round = messageInfo.Round;
        // The reward list is replaced before UpdateCanGetRewardState runs, so the badge state
        // reflects the server's data.
        _rewardStateList = messageInfo.GetRewardState();
        _lastKey = messageInfo.LastKey;
        _rightNum = messageInfo.RightNum;
        UpdateCanGetRewardState();
        float curTime = Singleton<TimeManager>.Instance.SystemTime;
        // Relative server seconds become absolute deadlines; for example, LeftTime 30 received at
        // SystemTime 1000 gives _answerTime 1030.
        _answerTime = messageInfo.LeftTime + curTime;
        _answerLeftTime = messageInfo.LeftTime;
        _openTime = messageInfo.OpenLeftTime + curTime;
        _overTime = messageInfo.OverTime + curTime;
        OverLeftTime = messageInfo.OverTime;
        _openTime =  messageInfo.OpenLeftTime + curTime;
        OpenLeftTimetKey = messageInfo.OpenLeftTime;
        CanAnswer = _answerLeftTime > 0;
        // AnswerId is assigned last so key-change listeners see the counters, timers and CanAnswer
        // already updated.
        AnswerId = messageInfo.AnswerId;
        if (InitAnswerInfoEvent != null) { InitAnswerInfoEvent(); }
    }


    private void OnPlayerAttributeChanged(PlayerAttributeType attType, int changeValue)
    {
        // Once unlocked, later level changes are ignored; only level changes can unlock the
        // activity.
        if (_isSystemUnlock || attType != PlayerAttributeType.Level) { return; }
        GameManager gameManager = Singleton<GameManager>.Instance;
        int level = gameManager.MainPlayer.PlayerInfo.PlayerLevel;
        ExamSetting examSetting = GetExamSetting();
        if (examSetting == null) { return; }
        _isSystemUnlock= level >= examSetting.NeedPlayerLevel;
        if (_isSystemUnlock)
        {
            gameManager.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Answer, true);
        }
        // This can override the true reported just above: if the over countdown is zero, the final
        // report to the unlock manager is locked.
        UpdateSystemUnlockState();
    }


    private void UpdateSystemUnlockState()
    {
        SystemUnlockMgr mgr = Singleton<GameManager>.Instance.SystemUnLockMgr;
        bool isUnlock = _isSystemUnlock && OverLeftTime > 0;
        mgr.UpdateSystemUnlockState(SystemType.Answer, isUnlock);
    }

    public int GetRightKey(int id)
    {
        ExamQuestionConfig questionConfig = Singleton<ConfigManager>.Instance.ExamQuestionConfig.GetConfigById(id);
        return questionConfig.Right;
    }

    private void OnResRewardResultMsg(Message msg)
    {
        ResRewardResultMessage resInfo = msg as ResRewardResultMessage;
        // The reward result message is shared by several systems, so results for other system
        // types are dropped.
        if (resInfo.SystemType != (int)SystemType.Answer) { return; }
        if (AnswerRewardEvent != null) { AnswerRewardEvent(resInfo.GetRewardInfo()); }
    }

    /// <summary>
    /// 重置答题
    /// </summary>
    public ResetResult ReqResetAnswer()
    {
        ExamSetting examSetting = GetExamSetting();
        // With Count 3, rounds 0, 1 and 2 may reset and round 3 returns NoTimes; the server
        // decides the actual outcome.
        if (Round > examSetting.Count-1) { return ResetResult.NoTimes; }
        ReqResetAnswerMessage msg = new ReqResetAnswerMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
        return ResetResult.Success;
    }

    public int RefreshCost
    {
        get
        {
            int[] costArray = GetExamSetting().RefreshCost;
            // The round index is clamped to the last price, so with costs [10,20,50] and Round 5
            // the cost is 50.
            int cost = Mathf.Min(Round, costArray.Length - 1);
            return costArray[cost];
        }
    }


    public bool CanGetRewardById(int id)
    {
        if (!IsSystemUnlock) { return false; }
        if (GetRewardState(id) == RewardState.Reach) { return true; }
        return false;
    }

    public RewardState GetRewardState(int id)
    {
        for (int i = 0; i < _rewardStateList.Count; i++)
        {
            AnswerRewardState reward = _rewardStateList[i];
            if (reward.Id == id)
            {
                return (RewardState) reward.State;
            }
        }
        // An unknown id is treated as NotReach, so claiming is refused rather than failing.
        if (Global.DEBUG) { Debug.LogWarning(string.Format("Can't find RewardInfo:{0}", id)); }
        return RewardState.NotReach;
    }

    public void ReqAnswerReward(int rewardId)
    {
        // The request is sent only for a reward in Reach state while the system is unlocked.
        if (!CanGetRewardById(rewardId)) { return; }
        ReqAnswerRewardMessage msg = new ReqAnswerRewardMessage();
        msg.RewardId = rewardId;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    /// <summary>
    /// 请求答题
    /// </summary>
    public bool ReqAnswer(int key)
    {
        // Returns false without sending once AnswerNumber has reached the per-round question count
        // from the exam setting.
        if (IsCompleteCurRound()) { return false; }
        ReqAnswerMessage msg = new ReqAnswerMessage();
        msg.Selected = key;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
        return true;
    }

    private void UpdateCanGetRewardState()
    {
        // While locked, the reward indicator is forced off regardless of the reward states.
        if (!IsSystemUnlock) { CanGetReward = false; return; }

        bool isCan = false;
        for (int i = 0; i < _rewardStateList.Count; i++)
        {
            AnswerRewardState reward = _rewardStateList[i];
            if (reward.State == (int)RewardState.Reach)
            {
                isCan = true;
                break;
            }
        }
        CanGetReward = isCan;
    }

    public static ExamSetting GetExamSetting()
    {
        // All exam rules come from the single setting entry with id 1.
        return Singleton<ConfigManager>.Instance.ExamSetting.GetConfigById(1);
    }

    public bool IsCompleteCurRound()
    {
        return AnswerNumber >= GetExamSetting().Number;
    }
}
