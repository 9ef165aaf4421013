/*
 * A plain serializable pair of skill id and enhancement factor, copied by value as a struct.
 */
using System;

/// <summary>
/// 角色携带的主动技能：技能 id 与强化系数(伤害在基础上额外提高的比例)。
/// </summary>
[Serializable]
public struct Skill {
    public int id;
    public float enhanceFactor;

    public Skill(int id, float enhanceFactor) {
        this.id = id;
        this.enhanceFactor = enhanceFactor;
    }
}
