/// <summary>
/// 玩家等级达到开放等级时解锁的玩法系统：开始游戏时和玩家等级变化时向 SystemUnlockMgr 报告解锁状态。
/// </summary>
public abstract class LevelUnlockSystem : GameSystem
{
    /// <summary>解锁的系统</summary>
    protected abstract SystemType UnlockSystemType { get; }

    /// <summary>开放等级(系统设置表)</summary>
    protected abstract int OpenLevel { get; }

    public override void Init()
    {
        // Subscribes to every attribute change; only level changes lead to a recheck.
        Singleton<GameManager>.Instance.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
    }

    public override void Unit()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
    }

    public override void OnStart(bool isInit)
    {
        UpdateOpenState();
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        if (type == PlayerAttributeType.PlayerLevel)
        {
            UpdateOpenState();
        }
    }

    private void UpdateOpenState()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Reports in both directions, so a level below OpenLevel reports locked. OpenLevel is read
        // from the subclass on every call. Example: with OpenLevel 20, level 19 reports false and
        // level 20 reports true.
        gameMgr.SystemUnLockMgr.UpdateSystemUnlockState(UnlockSystemType, gameMgr.MainPlayer.PlayerInfo.PlayerLevel >= OpenLevel);
    }
}
