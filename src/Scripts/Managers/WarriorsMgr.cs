/*
 * Adapts the shared PvP mode base to the Warriors mode. It supplies the unlock system, the open
 * level from setting id 1 and the battle type. It also exposes the base's score, season slot,
 * daily win and loss counts and reward list. It records whether a match is in progress and the
 * last result, and raises BattleFinishedEvent when a match ends.
 */
using System.Collections.Generic;

/// <summary>
/// 武道会：系统设置，玩家等级达到开放等级时解锁。
/// 每天有挑战次数；每场与服务器找到的对手对战，胜负改变积分(CurScore，战斗前为 PreScore)并得到单场奖励；
/// 当天胜利 DAILY_WIN_TIMES 场后领到每日胜场奖励。赛季的时段(季前赛、正赛)由服务器给出。
/// 战斗结算时发出 BattleFinishedEvent，由 WarriorsWinController 显示。
/// </summary>
public class WarriorsMgr : PvpModeMgr
{
    public const int DAILY_WIN_TIMES = 3; // 领取每日胜场奖励的胜场数

    public enum TimeSlot
    {
        None,
        PreseasonGames, // 季前赛
        SeasonGames,    // 正赛
    }

    public struct BattleTimes
    {
        public int win;
        public int lose;
    }

    public event Callback<bool> BattleFinishedEvent;

    private bool _isLastWin;
    private bool _hasOpponent;

    public static WarriorsSetting GetWarriorsSetting()
    {
        // Reads config id 1 on each call, so OpenLevel reads the setting again on each access.
        return Singleton<ConfigManager>.Instance.WarriorsSetting.GetConfigById(1);
    }

    protected override SystemType UnlockSystemType
    {
        get { return SystemType.Warriors; }
    }

    protected override int OpenLevel
    {
        get { return GetWarriorsSetting().SystemOpenLevel; }
    }

    protected override BattleSystemType BattleType
    {
        get { return BattleSystemType.Warriors; }
    }

    public int CurScore
    {
        get { return _score; }
    }

    public int PreScore
    {
        get { return _preScore; }
    }

    public TimeSlot CurrentSeason
    {
        // Cast by position: 0 is None, 1 is PreseasonGames and 2 is SeasonGames.
        get { return (TimeSlot)_period; }
    }

    /// <summary>正在与对手战斗(战斗开始到结算)</summary>
    public bool HasOpponent
    {
        get { return _hasOpponent; }
    }

    /// <summary>今天已领到每日胜场奖励</summary>
    public bool IsReceivedDailyWinTimesReward
    {
        // True from the third win of the day onward, since the reward is granted at
        // DAILY_WIN_TIMES wins.
        get { return _winTimes >= DAILY_WIN_TIMES; }
    }

    /// <summary>上一场胜利的奖励</summary>
    public List<ItemInfo> WinRewardList
    {
        // A single reward list is split by the last result: exactly one of these two properties
        // returns it, and the other returns a new empty list.
        get { return _isLastWin ? _rewards : new List<ItemInfo>(); }
    }

    /// <summary>上一场失败的奖励</summary>
    public List<ItemInfo> FailRewardList
    {
        get { return _isLastWin ? new List<ItemInfo>() : _rewards; }
    }

    /// <summary>今天的胜负场数</summary>
    public BattleTimes GetCurBattleTimes()
    {
        return new BattleTimes { win = _winTimes, lose = _loseTimes };
    }

    protected override void OnOpponentFound(PlayerBaseInfo opponent)
    {
        _hasOpponent = true;
    }

    protected override void OnFinished(bool isWin, int gain)
    {
        _isLastWin = isWin;
        // Cleared before the event fires, so handlers see HasOpponent as false.
        _hasOpponent = false;
        if (BattleFinishedEvent != null)
        {
            BattleFinishedEvent(isWin);
        }
    }
}
