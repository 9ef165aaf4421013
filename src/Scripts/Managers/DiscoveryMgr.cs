/// <summary>
/// 探索玩法：系统设置，玩家等级达到要求等级时解锁。
/// </summary>
public class DiscoveryMgr : LevelUnlockSystem
{
    public static DiscoverySetting GetDiscoverySetting()
    {
        // Reads config id 1 on each call.
        return Singleton<ConfigManager>.Instance.DiscoverySetting.GetConfigById(1);
    }

    protected override SystemType UnlockSystemType
    {
        get { return SystemType.Discovery; }
    }

    protected override int OpenLevel
    {
        // The unlock level comes from that config's NeedPlayerLevel.
        get { return GetDiscoverySetting().NeedPlayerLevel; }
    }
}
