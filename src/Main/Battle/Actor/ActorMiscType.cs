/// <summary>
/// 角色的特殊身份：普通角色、Boss(显示/不显示血条)、最终 Boss(世界 Boss 战中即世界 Boss)、幽灵(不初始化属性)。
/// </summary>
public enum ActorMiscType
{
    None,
    Boss,
    BossDisableHpBar,
    FinalBoss,
    Ghost,
}
