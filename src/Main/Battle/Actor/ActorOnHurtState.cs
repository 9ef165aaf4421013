/// <summary>
/// 受击后的姿态：站立、浮空、倒地(倒地只受指定攻击影响)。
/// </summary>
public enum ActorOnHurtState
{
    Stand,
    Floating,
    FallDown,
}
