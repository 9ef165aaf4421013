/// <summary>
/// 角色 AI 的类型，各对应一个自动战斗状态机(Global.AUTO_ATTACK_BASIC_FSM 等)。
/// </summary>
public enum ActorAIType
{
    Basic,
    Normal,
    Advanced,
}
