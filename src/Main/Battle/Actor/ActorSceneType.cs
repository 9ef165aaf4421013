/// <summary>
/// 角色所在战斗场景的类型：世界 Boss 的血量由服务器同步，本地只显示伤害。
/// </summary>
public enum ActorSceneType
{
    None,
    WorldBoss,
}
