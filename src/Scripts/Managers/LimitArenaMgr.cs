/// <summary>
/// 限时斗技：系统设置，玩家等级达到开放等级时解锁。
/// </summary>
public class LimitArenaMgr : LevelUnlockSystem
{
    public static LimitArenaSetting GetLimitArenaSetting()
    {
        return Singleton<ConfigManager>.Instance.LimitArenaSetting.GetConfigById(1);
    }

    protected override SystemType UnlockSystemType
    {
        get { return SystemType.LimitArena; }
    }

    protected override int OpenLevel
    {
        get { return GetLimitArenaSetting().ActiveLevel; }
    }
}
