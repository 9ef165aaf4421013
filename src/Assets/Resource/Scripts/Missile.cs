/*
 * A projectile that settles damage as an attacker in its own right. OnFire copies the launcher's
 * camp, restrain, crit-damage and final-damage percentages, takes atk and ability crit from the
 * given attributes, and mirrors the object to match the facing. The attack getters read only these
 * stored values, so changes on the launcher after firing do not affect this shot. Skill lookups
 * still go to the launcher.
 */
using UnityEngine;

/// <summary>
/// 飞行道具：由发射者(Parent)发出，带着发射时定下的攻击属性结算伤害，
/// 阵营随发射者，朝向随发射时的面向(朝左时水平翻转)。
/// </summary>
public class Missile : BaseAttackState {

    private AttackAttributes _attributes = new AttackAttributes();
    private float _critDamagePct;
    private float _finalDamagePct;

    public override int CurSkillId {
        get { return 0; }
    }

    public override int CurSkillPhase {
        get { return 0; }
    }

    public override float Atk {
        get { return _attributes.atk; }
    }

    /// <summary>
    /// Base and current atk read the same stored value, so no buffs are layered on top.
    /// </summary>
    public override float BaseAtk {
        get { return _attributes.atk; }
    }

    public override float AbilityCrit {
        get { return _attributes.abilityCrit; }
    }

    public override float BaseAbilityCrit {
        get { return _attributes.abilityCrit; }
    }

    public override float CritDamagePct {
        get { return _critDamagePct; }
        set { _critDamagePct = value; }
    }

    public override float FinalDamagePct {
        get { return _finalDamagePct; }
    }

    /// <summary>
    /// With no launcher there is no skill to find, so the result is null.
    /// </summary>
    public override SkillInstance GetSkill(int id) {
        return _parent != null ? _parent.GetSkill(id) : null;
    }

    /// <summary>
    /// 发射：记下发射者并随其阵营，按 inheritType 定下攻击属性，按面向翻转
    /// </summary>
    public void OnFire(AttackAttributes attributes, BaseAttackState parent, AttributesInheritType inheritType, bool isFacingRight) {
        _parent = parent;
        if (parent != null) {
            Init(parent.Camp, parent.Restrain);
            _critDamagePct = parent.CritDamagePct;
            _finalDamagePct = parent.FinalDamagePct;
        }

        // A new object on each fire, so values from an earlier OnFire are not kept. With null
        // attributes, atk and crit stay at the AttackAttributes defaults.
        _attributes = new AttackAttributes();
        if (attributes != null) {
            _attributes.atk = attributes.atk;
            _attributes.abilityCrit = attributes.abilityCrit;
        }

        Vector3 scale = transform.localScale;
        // Only the sign of x changes and its size is kept: x = 2 facing left gives -2, and facing
        // right gives 2.
        scale.x = isFacingRight ? Mathf.Abs(scale.x) : -Mathf.Abs(scale.x);
        transform.localScale = scale;
    }
}
