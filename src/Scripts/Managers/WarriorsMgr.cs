/// <summary>
/// 武道会：系统设置，玩家等级达到开放等级时解锁。
/// </summary>
public class WarriorsMgr : LevelUnlockSystem
{
    public static WarriorsSetting GetWarriorsSetting()
    {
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
}
