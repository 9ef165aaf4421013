/// <summary>
/// 巅峰竞技：系统设置，玩家等级达到开放等级时解锁。
/// </summary>
public class TopArenaMgr : LevelUnlockSystem
{
    public static TopArenaSetting GetTopArenaSetting()
    {
        return Singleton<ConfigManager>.Instance.TopArenaSetting.GetConfigById(1);
    }

    protected override SystemType UnlockSystemType
    {
        get { return SystemType.TopArena; }
    }

    protected override int OpenLevel
    {
        get { return GetTopArenaSetting().OpenLevel; }
    }
}
