/*
 * Shared flow for the player-versus-player modes, each subclass telling them apart by
 * UnlockSystemType and BattleType. RequestInfo and Challenge send requests. Replies for other
 * modes are dropped, so several subclasses can share the protocol events. A successful challenge
 * starts a battle against the opponent's characters. That battle's end sends the result, and the
 * server's finish reply stores rewards and calls the subclass's OnFinished.
 */
using System.Collections.Generic;

/// <summary>
/// 与其他玩家对战的玩法(限时擂台、武道会、蝴蝶玩法)共有的部分：向服务器要玩法的信息(剩余次数、积分、胜负次数、最高连胜、时段)，
/// Challenge 挑战：服务器找一个对手(同服的其他玩家)，同意后以对手的出战武将为敌方队伍开始玩法的战斗(竞技场的关卡)；
/// 战斗结束时把胜负发给服务器，服务器先发出新的信息，再发出结算(所得和奖励)，由各玩法发出结束事件，结算面板显示结果。
/// 没有剩余次数或没有对手时挑战被拒绝(OnChallengeRefusedEvent：1 没有剩余次数，2 没有对手)。
/// </summary>
public abstract class PvpModeMgr : LevelUnlockSystem
{
    /// <summary>
    /// Receives the server's non-zero result code.
    /// </summary>
    public event Callback<int> OnChallengeRefusedEvent;
    public event Callback OnInfoChangedEvent; // 新的信息到达

    protected int _leftTimes;
    protected int _score;
    /// <summary>
    /// _preScore and _preMaxWinTimes hold the values from before the latest info message.
    /// </summary>
    protected int _preScore;
    protected int _winTimes;
    protected int _loseTimes;
    protected int _maxWinTimes;
    protected int _preMaxWinTimes;
    protected int _period;
    protected PlayerBaseInfo _curOpponentInfo;
    protected List<ItemInfo> _rewards = new List<ItemInfo>();

    /// <summary>玩法的战斗</summary>
    protected abstract BattleSystemType BattleType { get; }

    public int LeftTimes
    {
        get { return _leftTimes; }
    }

    /// <summary>正在挑战(或最近挑战)的对手</summary>
    public PlayerBaseInfo CurOpponentInfo
    {
        get { return _curOpponentInfo; }
    }

    public override void Init()
    {
        base.Init();
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResPvpInfoMessage += OnResPvpInfo;
        protocol.OnResPvpChallengeMessage += OnResPvpChallenge;
        protocol.OnResPvpFinishMessage += OnResPvpFinish;
        Singleton<GameManager>.Instance.Battle.OnBattleFinishedEvent += OnBattleFinished;
    }

    public override void Unit()
    {
        base.Unit();
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            Protocol protocol = network.Protocol;
            protocol.OnResPvpInfoMessage -= OnResPvpInfo;
            protocol.OnResPvpChallengeMessage -= OnResPvpChallenge;
            protocol.OnResPvpFinishMessage -= OnResPvpFinish;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.Battle.OnBattleFinishedEvent -= OnBattleFinished;
        }
    }

    public override void OnLogout()
    {
        // Every counter, the opponent and the rewards reset together on logout.
        _leftTimes = _score = _preScore = _winTimes = _loseTimes = _maxWinTimes = _preMaxWinTimes = _period = 0;
        _curOpponentInfo = null;
        _rewards.Clear();
    }

    public void RequestInfo()
    {
        ReqPvpInfoMessage req = new ReqPvpInfoMessage();
        // The same value filters every reply below, which keeps subclasses from handling each
        // other's messages.
        req.SystemType = (int)UnlockSystemType;
        Singleton<UnityNetWork>.Instance.SendMessage(req);
    }

    /// <summary>挑战：服务器找到对手后开始战斗</summary>
    public void Challenge()
    {
        ReqPvpChallengeMessage req = new ReqPvpChallengeMessage();
        req.SystemType = (int)UnlockSystemType;
        Singleton<UnityNetWork>.Instance.SendMessage(req);
    }

    private void OnResPvpInfo(Message message)
    {
        ResPvpInfoMessage res = (ResPvpInfoMessage)message;
        if (res.SystemType != (int)UnlockSystemType)
        {
            return;
        }
        _leftTimes = res.LeftTimes;
        _preScore = _score;
        _score = res.Score;
        _winTimes = res.WinTimes;
        _loseTimes = res.LoseTimes;
        _preMaxWinTimes = _maxWinTimes;
        _maxWinTimes = res.MaxWinTimes;
        int prePeriod = _period;
        _period = res.Period;
        OnInfoChanged(prePeriod);
        if (OnInfoChangedEvent != null)
        {
            OnInfoChangedEvent();
        }
    }

    /// <summary>新的信息到达(prePeriod：之前的时段)</summary>
    protected virtual void OnInfoChanged(int prePeriod)
    {
    }

    private void OnResPvpChallenge(Message message)
    {
        ResPvpChallengeMessage res = (ResPvpChallengeMessage)message;
        if (res.SystemType != (int)UnlockSystemType)
        {
            return;
        }
        // Any non-zero result refuses the challenge. No battle starts and the opponent stays
        // unchanged.
        if (res.Result != 0)
        {
            if (OnChallengeRefusedEvent != null)
            {
                OnChallengeRefusedEvent(res.Result);
            }
            return;
        }

        OnOpponentFound(res.Opponent);
        _curOpponentInfo = res.Opponent;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The enemy team is built from the characters the server sent. The player's side is the
        // single MissionMgr fighting character, on the arena level.
        FighterGroup enemyGroup = ArenaMgr.CreateEnemyGroup(_curOpponentInfo.PlayerName, _curOpponentInfo.PlayerLevel, res.GetCharacters());
        int fightCharacter = gameMgr.Mission.FightingCharacter;
        gameMgr.BattlePrepareMgr.ResetPrepareBattle(BattleType, new List<int> { fightCharacter }, enemyGroup, null);
        gameMgr.Battle.StartBattle(BattleType, ArenaMgr.ARENA_LEVEL, fightCharacter, 0f, null, 1);
    }

    /// <summary>服务器找到的对手(开始战斗之前，CurOpponentInfo 还是上一个对手)</summary>
    protected virtual void OnOpponentFound(PlayerBaseInfo opponent)
    {
    }

    private void OnBattleFinished(bool isSuccess)
    {
        // Only battles of this subclass's type are reported.
        if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType != BattleType)
        {
            return;
        }
        ReqPvpFinishMessage req = new ReqPvpFinishMessage();
        req.SystemType = (int)UnlockSystemType;
        req.IsWin = isSuccess ? 1 : 0;
        Singleton<UnityNetWork>.Instance.SendMessage(req);
    }

    private void OnResPvpFinish(Message message)
    {
        ResPvpFinishMessage res = (ResPvpFinishMessage)message;
        if (res.SystemType != (int)UnlockSystemType)
        {
            return;
        }
        // Rewards are replaced before OnFinished runs, so subclasses read the new list.
        _rewards = res.GetReward();
        OnFinished(res.IsWin == 1, res.Gain);
    }

    /// <summary>战斗结算到达：胜负和所得</summary>
    protected abstract void OnFinished(bool isWin, int gain);
}
