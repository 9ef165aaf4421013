/*
 * Plain attack and crit values carried by a single attack, stored as set with no encryption.
 */
using System;

/// <summary>
/// 一次攻击(飞行道具、斩魄刀等)所带的攻击属性：攻击力与暴击率(0~1)，
/// 可在技能预设配置(SkillPrefabConfig)里填写，也可按角色属性的百分比算出。
/// </summary>
[Serializable]
public class AttackAttributes {

    public float atk;
    public float abilityCrit;
}
