/*
 * Holds the recovery and cost-ratio extras as plain serializable fields with no logic. Callers add
 * and read them directly.
 */
using System;

/// <summary>
/// 角色的额外属性（法力恢复、受击/攻击回法、法力消耗比例、体力恢复和冲刺/防御的体力消耗比例），
/// 武将自身的与全局临时BUFF的相加后用于初始化战斗角色(ActorBasicAttributes)。
/// </summary>
[Serializable]
public class CharacterAttributesExtras
{
    public float mpRecoverSpeed;
    public float mpHurtRecover;
    public float mpHitRecover;
    public float mpCostRatio;
    public float spRecoverSpeedPct;
    public float spDashCostPct;
    public float spDefenceCostPct;
}
