/*
 * Per-hit tuning data: both damage factors default to 1, and extra tenacity damage defaults to 0.
 */
using System;

/// <summary>
/// 一次攻击的打击参数：伤害系数、防御时的耐力伤害系数、额外韧性伤害，
/// 是否能打倒地目标，以及是否只是触发判定(isTrigger：只检测能否命中，不造成伤害)。
/// </summary>
[Serializable]
public class AttackBlock {
    public bool isTrigger;
    public bool isFallDownHit;
    public float damageFactor = 1f;
    public float spDamageFactor = 1f;
    public float extraTenacityDamage;
}
