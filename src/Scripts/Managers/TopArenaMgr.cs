/*
 * Mirrors the server's top arena state and drives each battle of a round. OnResTopArenaInfo
 * overwrites score, grade, counts, opponent and records from ResTopArenaInfoMessage, and its Cause
 * field picks which follow-up event fires. One battle runs in this order: SelectOpponentTeam,
 * Challenge, server acceptance in OnResTopArenaChallenge, StartBattle, then OnBattleFinished
 * reporting the result. _selectedTeam and the two self lists carry state between these calls, so
 * SelectOpponentTeam must succeed before Challenge. The settlement countdown is an absolute
 * realtime end point, ticked by a one-second timer that is created once and cancelled at logout.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 巅峰竞技：系统设置，玩家等级达到开放等级时解锁。
/// 积分(CurScore，上一轮之前为 PreScore)决定段位(Granding，TopArenaConfig)；每天结算(SettlementLeftTime 为剩余秒数，每秒发出 SettlementTimeUpdateEvent)。
/// RequestOpponent 搜索对手：服务器找一个其他玩家，他的武将按品阶(CharacterRarity)分成几支队伍(OpponentInfo)，发出 OpponentInfoReceivedEvent(true)。
/// 一轮中每支队伍打一场：SelectOpponentTeam 选一支没打过的队伍，以己方的全部武将(SelfCharacterList)对战这支队伍(OpponetFightGroup)，
/// 战斗准备(MulitipleBattlePanel)中 Challenge 向服务器挑战，服务器同意后开始巅峰竞技场的战斗(BattleSystemType.TopArena)；战斗结束时把胜负发给服务器，所有队伍都打过(或 RequestGiveUp 放弃，
/// 未打的算输，发出 GiveUpEvent)时这一轮结束：每胜一场加 WIN_SCORE，每输一场减 LOSE_SCORE，记入战斗记录(FightRecords)。
/// 每场战斗的结算发出 TopArenaFinishedEvent，由 TopArenaWinController 显示(一轮结束后 HasOpponent 为 false，显示积分变化)。
/// </summary>
public class TopArenaMgr : LevelUnlockSystem
{
    public const int WIN_SCORE = 10;  // 一轮中每胜一场加的积分
    public const int LOSE_SCORE = 10; // 一轮中每输一场减的积分

    public enum RequestOpponentResult
    {
        Success,
        CharacterNotEnough, // 没有可以出战的武将
    }

    /// <summary>
    /// Filled by value from the info message; GetCurBattleTimes hands out a copy.
    /// </summary>
    public struct BattleTimes
    {
        public int win;
        public int lose;
        public int undecided; // 还没打的队伍
    }

    public struct BattleScore
    {
        public int winScore;  // 全胜时加的积分
        public int loseScore; // 全输时的积分变化(负数)
    }

    public event Callback TopArenaInfoChangedEvent;
    public event Callback SettlementTimeUpdateEvent;
    public event Callback<bool> OpponentInfoReceivedEvent; // 是否是搜索到的对手
    public event Callback GiveUpEvent;
    public event Callback FightRecordsChangedEvent;
    public event Callback<bool> TopArenaFinishedEvent;
    public event Callback RankListChangedEvent;

    private int _curScore;
    private int _preScore;
    private int _granding;
    private BattleTimes _battleTimes;
    private float _settlementTime; // 结算的时刻(Time.realtimeSinceStartup)
    private TimerEvent _settlementTimer;
    private bool _hasOpponent;
    private TopArenaFightersInfo _opponentInfo = new TopArenaFightersInfo();
    /// <summary>
    /// Rarities (as int) of the opponent teams already fought this round, as reported by the
    /// server.
    /// </summary>
    private List<int> _foughtTeams = new List<int>();
    private List<TopArenaFightRecord> _fightRecords = new List<TopArenaFightRecord>();
    private List<TopArenaFightersInfo> _rankList = new List<TopArenaFightersInfo>();
    private FighterGroup _opponetFightGroup = new FighterGroup(FighterGroupType.Enemy);
    private List<int> _selfCharacterList = new List<int>();
    private List<CharacterExtra> _topArenaExtraList = new List<CharacterExtra>();
    /// <summary>
    /// Result of the last TopArena battle, kept until the server's Cause 3 reply so that
    /// TopArenaFinishedEvent can pass it on.
    /// </summary>
    private bool _isLastWin;
    /// <summary>
    /// Set by SelectOpponentTeam and read by Challenge.
    /// </summary>
    private CharacterRarity _selectedTeam;

    public static TopArenaSetting GetTopArenaSetting()
    {
        // The settings table is read from the single row with id 1.
        return Singleton<ConfigManager>.Instance.TopArenaSetting.GetConfigById(1);
    }

    /// <summary>段位的配置</summary>
    public static TopArenaConfig GetTopArenaConfig(int granding)
    {
        return Singleton<ConfigManager>.Instance.TopArenaConfig.GetConfigById(granding);
    }

    /// <summary>对手的队伍中品阶为 rarity 的一支，没有时为 null</summary>
    public static TopArenaOpponentCharacterInfo GetOpponentTeam(List<TopArenaOpponentCharacterInfo> teams, CharacterRarity rarity)
    {
        // Returns the first team whose rarity matches.
        for (int i = 0; i < teams.Count; i++)
        {
            if (GetTeamRarity(teams[i]) == rarity)
            {
                return teams[i];
            }
        }
        return null;
    }

    /// <summary>队伍的品阶：它的武将的品阶(武将的成长等级)</summary>
    public static CharacterRarity GetTeamRarity(TopArenaOpponentCharacterInfo team)
    {
        List<ArenaFightCharacterInfo> characters = team.GetOppoCharacters();
        // Only the first character's GrowthLevel counts, and an empty team reads as
        // CharacterRarity.None.
        return characters.Count > 0 ? (CharacterRarity)characters[0].GrowthLevel : CharacterRarity.None;
    }

    protected override SystemType UnlockSystemType
    {
        get { return SystemType.TopArena; }
    }

    protected override int OpenLevel
    {
        // Read from the settings on each access rather than cached.
        get { return GetTopArenaSetting().OpenLevel; }
    }

    public int CurScore
    {
        get { return _curScore; }
    }

    public int PreScore
    {
        get { return _preScore; }
    }

    public int Granding
    {
        get { return _granding; }
    }

    public float SettlementLeftTime
    {
        // Clamped so that a settlement time already passed reads 0.
        get { return Mathf.Max(0f, _settlementTime - Time.realtimeSinceStartup); }
    }

    /// <summary>正在与对手进行一轮对战</summary>
    public bool HasOpponent
    {
        get { return _hasOpponent; }
    }

    public TopArenaFightersInfo OpponentInfo
    {
        get { return _opponentInfo; }
    }

    public List<TopArenaFightRecord> FightRecords
    {
        get { return _fightRecords; }
    }

    /// <summary>排行榜(服务器发来)：按积分从高到低</summary>
    public List<TopArenaFightersInfo> RankList
    {
        get { return _rankList; }
    }

    /// <summary>选中的对手队伍</summary>
    public FighterGroup OpponetFightGroup
    {
        get { return _opponetFightGroup; }
    }

    /// <summary>己方出战的武将</summary>
    public List<int> SelfCharacterList
    {
        get { return _selfCharacterList; }
    }

    /// <summary>己方出战武将的情况(依次出战)</summary>
    public List<CharacterExtra> TopArenaExtraList
    {
        get { return _topArenaExtraList; }
    }

    public override void Init()
    {
        base.Init();
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResTopArenaInfoMessage += OnResTopArenaInfo;
        protocol.OnResTopArenaChallengeMessage += OnResTopArenaChallenge;
        protocol.OnResTopArenaRankMessage += OnResTopArenaRank;
        Singleton<GameManager>.Instance.Battle.OnBattleFinishedEvent += OnBattleFinished;
    }

    public override void Unit()
    {
        base.Unit();
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            network.Protocol.OnResTopArenaInfoMessage -= OnResTopArenaInfo;
            network.Protocol.OnResTopArenaChallengeMessage -= OnResTopArenaChallenge;
            network.Protocol.OnResTopArenaRankMessage -= OnResTopArenaRank;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.Battle.OnBattleFinishedEvent -= OnBattleFinished;
        }
    }

    public override void OnStart(bool isInit)
    {
        base.OnStart(isInit);
        if (isInit)
        {
            Singleton<UnityNetWork>.Instance.SendMessage(new ReqTopArenaInfoMessage());
        }
    }

    public override void OnLogout()
    {
        _curScore = _preScore = _granding = 0;
        _battleTimes = new BattleTimes();
        _hasOpponent = false;
        _opponentInfo = new TopArenaFightersInfo();
        _foughtTeams.Clear();
        _fightRecords.Clear();
        _rankList.Clear();
        if (_settlementTimer != null)
        {
            // Cancelled and nulled so that the next info message creates a new timer.
            _settlementTimer.Cancel();
            _settlementTimer = null;
        }
    }

    public BattleTimes GetCurBattleTimes()
    {
        return _battleTimes;
    }

    /// <summary>这一轮最多加、减的积分</summary>
    public BattleScore GetMaxChangeScore()
    {
        // Example: with both constants at 10, three opponent teams give winScore 30 and loseScore
        // -30.
        int teams = _opponentInfo.GetOpponentCharacterInfos().Count;
        return new BattleScore { winScore = teams * WIN_SCORE, loseScore = -teams * LOSE_SCORE };
    }

    public bool HasFightWithOpponentTeam(CharacterRarity rarity)
    {
        return _foughtTeams.Contains((int)rarity);
    }

    public RequestOpponentResult RequestOpponent()
    {
        // Only checks that the player owns at least one character. The opponent arrives later
        // through OnResTopArenaInfo.
        if (Singleton<GameManager>.Instance.MainPlayer.CharacterList.Count == 0)
        {
            return RequestOpponentResult.CharacterNotEnough;
        }
        Singleton<UnityNetWork>.Instance.SendMessage(new ReqTopArenaSearchMessage());
        return RequestOpponentResult.Success;
    }

    /// <summary>选择对手的一支队伍(没打过的)作为下一场的敌方(战斗准备之后 Challenge)</summary>
    public bool SelectOpponentTeam(CharacterRarity rarity)
    {
        TopArenaOpponentCharacterInfo team = GetOpponentTeam(_opponentInfo.GetOpponentCharacterInfos(), rarity);
        // Fails when there is no active round, no team of this rarity, or a team already fought.
        // Nothing is changed on failure.
        if (!_hasOpponent || team == null || HasFightWithOpponentTeam(rarity))
        {
            return false;
        }

        // The enemy group is built from the opponent's name, level and this team's characters.
        _opponetFightGroup = ArenaMgr.CreateEnemyGroup(_opponentInfo.PlayerName, _opponentInfo.PlayerLevel, team.GetOppoCharacters());
        GameManager gameMgr = Singleton<GameManager>.Instance;
        _selfCharacterList.Clear();
        _topArenaExtraList.Clear();
        // The current fighting character goes first. Every other owned character follows once, and
        // the duplicate of the first is skipped.
        _selfCharacterList.Add(gameMgr.Mission.FightingCharacter);
        List<Character> characters = gameMgr.MainPlayer.CharacterList;
        for (int i = 0; i < characters.Count; i++)
        {
            if (!_selfCharacterList.Contains(characters[i].CharId))
            {
                _selfCharacterList.Add(characters[i].CharId);
            }
        }
        for (int i = 0; i < _selfCharacterList.Count; i++)
        {
            // One CharacterExtra per self character, in the same order, so index 0 matches the
            // lead passed to StartBattle.
            _topArenaExtraList.Add(new CharacterExtra { charId = _selfCharacterList[i], hp = 1f });
        }

        _selectedTeam = rarity;
        return true;
    }

    /// <summary>向服务器挑战选中的队伍；服务器同意后开始战斗</summary>
    public void Challenge()
    {
        ReqTopArenaChallengeMessage req = new ReqTopArenaChallengeMessage();
        // Sends whatever _selectedTeam holds, so calling this before a successful
        // SelectOpponentTeam sends its default value.
        req.Rarity = (int)_selectedTeam;
        Singleton<UnityNetWork>.Instance.SendMessage(req);
    }

    /// <summary>向服务器要排行榜</summary>
    public void RequestRankList()
    {
        Singleton<UnityNetWork>.Instance.SendMessage(new ReqTopArenaRankMessage());
    }

    private void OnResTopArenaRank(Message message)
    {
        // Replaces the list reference, so callers holding the old RankList keep the old data.
        _rankList = ((ResTopArenaRankMessage)message).GetRankList();
        if (RankListChangedEvent != null)
        {
            RankListChangedEvent();
        }
    }

    /// <summary>放弃这一轮未打的战斗(算输)</summary>
    public void RequestGiveUp()
    {
        Singleton<UnityNetWork>.Instance.SendMessage(new ReqTopArenaGiveUpMessage());
    }

    private void OnResTopArenaChallenge(Message message)
    {
        // Any nonzero Result is a refusal and starts nothing.
        if (((ResTopArenaChallengeMessage)message).Result != 0)
        {
            return;
        }
        // The first entry of _selfCharacterList leads, and the whole extra list is passed along
        // with its count.
        Singleton<GameManager>.Instance.Battle.StartBattle(BattleSystemType.TopArena, ArenaMgr.ARENA_LEVEL, _selfCharacterList[0], 0f,
            _topArenaExtraList, _topArenaExtraList.Count);
    }

    private void OnBattleFinished(bool isSuccess)
    {
        // Battle-finished events from other battle systems are ignored.
        if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType != BattleSystemType.TopArena)
        {
            return;
        }
        // Stored because the server's answer comes back as an info message with Cause 3, which
        // does not itself say who won.
        _isLastWin = isSuccess;
        ReqTopArenaFinishMessage req = new ReqTopArenaFinishMessage();
        req.IsWin = isSuccess ? 1 : 0;
        Singleton<UnityNetWork>.Instance.SendMessage(req);
    }

    private void OnResTopArenaInfo(Message message)
    {
        ResTopArenaInfoMessage res = (ResTopArenaInfoMessage)message;
        _curScore = res.Score;
        _preScore = res.PreScore;
        _granding = res.Grade;
        _battleTimes = new BattleTimes { win = res.Win, lose = res.Lose, undecided = res.Undecided };
        // Only the value 1 marks an active round; any other value ends it.
        _hasOpponent = res.HasOpponent == 1;
        _opponentInfo = res.Opponent;
        _foughtTeams = res.GetFoughtTeams();
        _fightRecords = res.GetRecords();
        // The server sends seconds left, which become a local end time: 3600 received at time 50
        // gives 3650.
        _settlementTime = Time.realtimeSinceStartup + res.SettlementLeftTime;
        if (_settlementTimer == null)
        {
            // Created only once. Later info messages only move _settlementTime.
            _settlementTimer = Singleton<TimerEventMgr>.Instance.Add(1f, OnSettlementTick, 0, TimeType.Unscaled);
        }

        if (TopArenaInfoChangedEvent != null)
        {
            TopArenaInfoChangedEvent();
        }
        if (FightRecordsChangedEvent != null)
        {
            FightRecordsChangedEvent();
        }
        // OpponentInfoReceivedEvent fires for any cause while a round is active, with true only
        // for Cause 1. Cause 2 also raises GiveUpEvent, and Cause 3 raises TopArenaFinishedEvent.
        if (_hasOpponent && OpponentInfoReceivedEvent != null)
        {
            OpponentInfoReceivedEvent(res.Cause == 1);
        }
        if (res.Cause == 2 && GiveUpEvent != null)
        {
            GiveUpEvent();
        }
        if (res.Cause == 3 && TopArenaFinishedEvent != null)
        {
            TopArenaFinishedEvent(_isLastWin);
        }
    }

    private void OnSettlementTick()
    {
        // Only signals; listeners read SettlementLeftTime for the value.
        if (SettlementTimeUpdateEvent != null)
        {
            SettlementTimeUpdateEvent();
        }
    }
}
