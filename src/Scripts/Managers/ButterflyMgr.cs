/// <summary>
/// 蝴蝶玩法：系统设置，玩家等级达到要求等级时解锁。
/// 每天有抢夺次数；挑战服务器找到的对手(其他玩家)，胜利时抢到对手的一部分蝴蝶(RobButterflyCount，玩家的蝴蝶数在 PlayerInfo.ButterflyCount)。
/// 对手与上次的不同时 OpponentChangedState 为 Player(战斗中提示)。战斗结算时发出 ButterflyFinishedEvent，由 ButterflyWinController 显示。
/// </summary>
public class ButterflyMgr : PvpModeMgr
{
    /// <summary>
    /// Argument is the win flag passed to OnFinished.
    /// </summary>
    public event Callback<bool> ButterflyFinishedEvent;

    /// <summary>
    /// Set from the gain of the latest OnFinished and cleared on logout.
    /// </summary>
    private int _robButterflyCount;
    private OpponentChangedState _opponentChangedState = OpponentChangedState.None;

    public static ButterflySetting ButterflySetting
    {
        get { return Singleton<ConfigManager>.Instance.ButterflySetting.GetConfigById(1); }
    }

    protected override SystemType UnlockSystemType
    {
        get { return SystemType.Butterfly; }
    }

    protected override int OpenLevel
    {
        get { return ButterflySetting.RequireLevel; }
    }

    protected override BattleSystemType BattleType
    {
        get { return BattleSystemType.Butterfly; }
    }

    /// <summary>上一场抢到的蝴蝶</summary>
    public int RobButterflyCount
    {
        get { return _robButterflyCount; }
    }

    public OpponentChangedState OpponentChangedState
    {
        get { return _opponentChangedState; }
    }

    public override void OnLogout()
    {
        // Base logout runs first, then this mode's own fields are reset.
        base.OnLogout();
        _robButterflyCount = 0;
        _opponentChangedState = OpponentChangedState.None;
    }

    protected override void OnOpponentFound(PlayerBaseInfo opponent)
    {
        // Player only when _curOpponentInfo from the base class is set and has a different
        // PlayerId. With no opponent recorded it stays None.
        bool isChanged = _curOpponentInfo != null && _curOpponentInfo.PlayerId != opponent.PlayerId;
        _opponentChangedState = isChanged ? OpponentChangedState.Player : OpponentChangedState.None;
    }

    protected override void OnFinished(bool isWin, int gain)
    {
        // Stored before the event so handlers read RobButterflyCount for this battle.
        _robButterflyCount = gain;
        if (ButterflyFinishedEvent != null)
        {
            ButterflyFinishedEvent(isWin);
        }
    }
}
