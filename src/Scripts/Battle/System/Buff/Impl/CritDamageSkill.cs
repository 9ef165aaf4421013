/*
 * Passive skill that listens to its attack state's OnHitEvent and calls AddBuff when a Normal hit
 * arrives while the actor behind _attack.Sufferer has IsCritHurt set. The handler is attached in
 * OnEnable and removed in OnDisable, and the copy constructor carries over only the base skill
 * fields.
 */
using UnityEngine;

public class CritDamageSkill : PassiveSkill {

    public CritDamageSkill() {
    }

    public CritDamageSkill( int id, bool isAwaysAdd, AffectTarget targetType, int descId, int nameId, BuffConfig[][] buffList, float delay, ActiveType enableType )
        : base(id, isAwaysAdd, targetType, descId, nameId, buffList, delay, enableType) {
        // An Attacker target, or a delay with a Sufferer target, only produces a warning in debug
        // builds; construction still completes.
        if (Global.DEBUG && targetType == AffectTarget.Attacker) {
            Debug.LogWarning(string.Format("CritDamageSkill: invalid Target type {0}!", targetType));
        }

        if (Global.DEBUG && targetType == AffectTarget.Sufferer && delay > 0) {
            Debug.LogWarning("CritDamageSkill: can't delay when target type is Sufferer!");
        }
    }

    protected CritDamageSkill( CritDamageSkill source )
        : base(source.Id, source.IsAwaysAdd, source.TargetType, source.DescId, source.NameId, source.BuffList, source.Delay, source.EnableType) {
    }

    public override PassiveSkill DeepClone() {
        return new CritDamageSkill(this);
    }

    protected override void OnEnable() {
        _attack.OnHitEvent += OnHit;
    }

    protected override void OnDisable() {
        _attack.OnHitEvent -= OnHit;
    }

    private void OnHit( BaseAttackState attack, HitType hitType ) {
        if (hitType != HitType.Normal || _attack == null) {
            return;
        }
        // The cast yields null when the sufferer is not an ActorAttackState, and the truth test
        // then skips adding the buff.
        ActorAttackState actorAttack = _attack.Sufferer as ActorAttackState;
        if (actorAttack && actorAttack.Actor.IsCritHurt) {
            AddBuff();
        }
    }

    public override string GetDesc( int level ) {
        return string.Format(LanUtil.GetLanStr(DescId), GetBuffDesc(level));
    }
}
