/*
 * Tracks the gang battle the server reports: whether it is open, its period and time left, both
 * gangs' summaries and signed-up fighters, plus score and rank. Init subscribes to the two server
 * messages, and OnStart asks for the battle info on the first start. Each info message overwrites
 * the state, starts a one-second countdown on first arrival, and then raises events; some of these
 * fire only when the open flag or period actually changed. Score and rank arrive in a separate
 * message. OnLogout cancels the countdown and resets everything to its defaults.
 */
using System.Collections.Generic;

/// <summary>
/// 帮派战：报名(Apply)、准备(Prepare)、战斗(Fight)、结束(Finish)四个阶段，本帮与对手帮派报名的成员、积分和结果。
/// 服务器把帮派战的状态(ResGangBattleInfoMessage)发给帮派成员；积分和排名在 ResGangBattleScoreAndRankMessage。
/// 阶段的剩余时间每秒减一(OverTimeUpdateEvent)；登出时清空。
/// </summary>
public class GangBattleMgr : GameSystem
{
    public enum Period
    {
        Apply,      //报名
        Prepare,    //准备
        Fight,      //战斗
        Finish,     //结束
    }

    private bool _isOpen;
    private Period _battlePeriod = Period.Apply;
    private float _overLeftTime;
    private bool _isGangBattleSuccess;
    private int _score;
    private int _rank;
    private GangBattleGangBaseInfo _selfGangBaseInfo = new GangBattleGangBaseInfo();
    private GangBattleGangBaseInfo _opponentGangBaseInfo = new GangBattleGangBaseInfo();
    private List<GangBattleFighterInfo> _applyedInfos = new List<GangBattleFighterInfo>();
    private List<GangBattleFighterInfo> _oppoApplyedInfos = new List<GangBattleFighterInfo>();
    private TimerEvent _timerEvent;
    private List<int> _soulResonanceIds = new List<int>();

    public event Callback InitEvent;                         // 帮派战的状态到达
    public event Callback OpenStateChangedEvent;             // 开启状态改变
    public event Callback PeriodTypeChangedEvent;            // 阶段改变
    public event Callback OverTimeUpdateEvent;               // 每秒：阶段剩余时间减少
    public event Callback ApplyedFightTimesChangedEvent;     // 报名成员(及其战斗次数)改变
    public event Callback OpponentApplyedInfosChangedEvent;  // 对手报名的成员到达
    public event Callback<bool> GangBattleFinishedEvent;     // 帮派战结束(是否战胜)
    public event Callback ScoreAndRankChangedEvent;          // 积分、排名改变

    public bool IsOpen { get { return _isOpen; } }
    public Period BattlePeriod { get { return _battlePeriod; } }
    public float OverLeftTime { get { return _overLeftTime; } }
    public bool IsGangBattleSuccess { get { return _isGangBattleSuccess; } }
    public int Score { get { return _score; } }
    public int Rank { get { return _rank; } }
    public GangBattleGangBaseInfo SelfGangBaseInfo { get { return _selfGangBaseInfo; } }
    public GangBattleGangBaseInfo OpponentGangBaseInfo { get { return _opponentGangBaseInfo; } }
    public List<GangBattleFighterInfo> ApplyedInfos { get { return _applyedInfos; } }
    public List<GangBattleFighterInfo> OppoApplyedInfos { get { return _oppoApplyedInfos; } }
    public bool HasOpponentApplyedInfo { get { return _oppoApplyedInfos.Count > 0; } }
    public List<int> SoulResonanceIds { get { return _soulResonanceIds; } set { _soulResonanceIds = value; } } // 帮派战带的灵魂共鸣

    /// <summary>帮派等级达到帮派战配置的开启等级</summary>
    public bool IsSystemUnlock
    {
        get
        {
            GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
            // Without a gang this is false; otherwise the gang level must reach OpenBattleLevel
            // from the setting row returned by GetGangBattleSetting.
            return gangMgr.HasGang && gangMgr.GangDetail.Level >= GetGangBattleSetting().OpenBattleLevel;
        }
    }

    /// <summary>自己已报名</summary>
    public bool IsApplyed
    {
        get
        {
            string selfName = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerName;
            // Matches on player name, not id, against the signed-up list from the last info
            // message.
            return _applyedInfos.Exists(info => info.PlayerName == selfName);
        }
    }

    public static GangBattleSetting GetGangBattleSetting()
    {
        // Always reads the setting row with id 1; every battle value in this class comes from that
        // row.
        return Singleton<ConfigManager>.Instance.GangBattleSetting.GetConfigById(1);
    }

    /// <summary>成员的积分：胜场得胜利积分，负场得失败积分</summary>
    public static int GetFightScore(GangBattleFighterInfo info)
    {
        GangBattleSetting setting = GetGangBattleSetting();
        // Losses are FightTimes minus WinTimes: 3 wins in 5 fights with VictoryScore 10 and
        // FailScore 2 gives 3*10 + 2*2 = 34.
        return info.WinTimes * setting.VictoryScore + (info.FightTimes - info.WinTimes) * setting.FailScore;
    }

    public override void Init()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResGangBattleInfoMessage += OnResGangBattleInfo;
        protocol.OnResGangBattleScoreAndRankMessage += OnResGangBattleScoreAndRank;
    }

    public override void Destroy()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            net.Protocol.OnResGangBattleInfoMessage -= OnResGangBattleInfo;
            net.Protocol.OnResGangBattleScoreAndRankMessage -= OnResGangBattleScoreAndRank;
        }
    }

    public override void OnStart(bool isInit)
    {
        if (isInit)
        {
            // Only on the first start; later starts send nothing here.
            Singleton<UnityNetWork>.Instance.SendMessage(new ReqGangBattleInfoMessage(), false);
        }
    }

    /// <summary>报名参加帮派战(报名阶段)</summary>
    public void RequestApply()
    {
        Singleton<UnityNetWork>.Instance.SendMessage(new ReqGangBattleApplyMessage(), false);
    }

    /// <summary>向服务器要对手报名的成员，到达时发出 OpponentApplyedInfosChangedEvent</summary>
    public void RequestOpponentApplyedInfos()
    {
        // Sends the same full info request as OnStart. The reply goes through OnResGangBattleInfo,
        // which refreshes all battle state, not only the opponent list.
        Singleton<UnityNetWork>.Instance.SendMessage(new ReqGangBattleInfoMessage(), false);
    }

    private void OnResGangBattleInfo(Message message)
    {
        ResGangBattleInfoMessage msg = (ResGangBattleInfoMessage)message;
        // The old period and open flag are kept so that the events below fire only on real
        // transitions.
        Period oldPeriod = _battlePeriod;
        bool wasOpen = _isOpen;
        // Any info message marks the battle as open; only OnLogout clears the flag.
        _isOpen = true;
        _battlePeriod = (Period)msg.Period;
        _overLeftTime = msg.OverLeftTime;
        _isGangBattleSuccess = msg.Success == 1;
        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        string serverName = Singleton<LoginManager>.Instance.CurServer.name; // 帮派战在同一服务器的帮派之间
        _selfGangBaseInfo.serverName = serverName;
        _selfGangBaseInfo.gangName = gangMgr.HasGang ? gangMgr.GangDetail.Info.Name : string.Empty;
        // GangManager always holds a detail object, so with no gang this reads the level of an
        // empty detail.
        _selfGangBaseInfo.gangLevel = gangMgr.GangDetail.Level;
        _selfGangBaseInfo.isLuckyGang = msg.LuckyGang == 1;
        // The gang counts as signed up when the message lists at least one fighter.
        _selfGangBaseInfo.isGangApplySuccess = msg.GetApplyedInfos().Count > 0;
        _applyedInfos = msg.GetApplyedInfos();
        _opponentGangBaseInfo.serverName = serverName;
        _opponentGangBaseInfo.gangName = msg.OppGangName;
        _opponentGangBaseInfo.gangLevel = msg.OppGangLevel;
        _oppoApplyedInfos = msg.GetOppApplyedInfos();
        // Started on the first info message and kept until OnLogout; later messages reuse it.
        if (_timerEvent == null)
        {
            _timerEvent = Singleton<TimerEventMgr>.Instance.Add(1, Tick, 0, 1, TimeType.Unscaled);
        }

        // InitEvent and the two list events fire on every message; the open, period and finish
        // events fire only on change.
        if (InitEvent != null)
        {
            InitEvent();
        }
        if (!wasOpen && OpenStateChangedEvent != null)
        {
            OpenStateChangedEvent();
        }
        if (oldPeriod != _battlePeriod && PeriodTypeChangedEvent != null)
        {
            PeriodTypeChangedEvent();
        }
        if (ApplyedFightTimesChangedEvent != null)
        {
            ApplyedFightTimesChangedEvent();
        }
        if (OpponentApplyedInfosChangedEvent != null)
        {
            OpponentApplyedInfosChangedEvent();
        }
        // Fires only when entering Finish. After login the period starts as Apply, so a first
        // message that is already in Finish still raises it with the stored result.
        if (oldPeriod != Period.Finish && _battlePeriod == Period.Finish && GangBattleFinishedEvent != null)
        {
            GangBattleFinishedEvent(_isGangBattleSuccess);
        }
    }

    private void OnResGangBattleScoreAndRank(Message message)
    {
        ResGangBattleScoreAndRankMessage msg = (ResGangBattleScoreAndRankMessage)message;
        _score = msg.Score;
        _rank = msg.Rank;
        if (ScoreAndRankChangedEvent != null)
        {
            ScoreAndRankChangedEvent();
        }
    }

    private void Tick()
    {
        // Counts down by one each second while the time is positive; OverTimeUpdateEvent still
        // fires every tick after the time is out.
        if (_overLeftTime > 0)
        {
            _overLeftTime--;
        }
        if (OverTimeUpdateEvent != null)
        {
            OverTimeUpdateEvent();
        }
    }

    public override void OnLogout()
    {
        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
        _isOpen = false;
        _battlePeriod = Period.Apply;
        _overLeftTime = 0;
        _isGangBattleSuccess = false;
        _score = 0;
        _rank = 0;
        _selfGangBaseInfo = new GangBattleGangBaseInfo();
        _opponentGangBaseInfo = new GangBattleGangBaseInfo();
        _applyedInfos = new List<GangBattleFighterInfo>();
        _oppoApplyedInfos = new List<GangBattleFighterInfo>();
        // Soul resonance ids set from outside are dropped too.
        _soulResonanceIds = new List<int>();
    }
}
