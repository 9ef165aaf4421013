/// <summary>
/// 蝴蝶玩法：系统设置，玩家等级达到要求等级时解锁。
/// </summary>
public class ButterflyMgr : LevelUnlockSystem
{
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
}
