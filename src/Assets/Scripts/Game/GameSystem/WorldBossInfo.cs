/// <summary>
/// 世界BOSS活动的当前状态(由服务器同步)：全服鼓舞的 buff 等级
/// </summary>
public class WorldBossInfo
{
    public int buffLevel;
}
