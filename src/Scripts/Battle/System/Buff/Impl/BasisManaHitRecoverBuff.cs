/*
 * Listens to the target's hit event while enabled and adds mana on each qualifying hit: a flat
 * MpHitRecover plus a level-based fraction of the last injury recorded on the target's current
 * sufferer. The fraction is read in OnInit and again in OnReset; OnEnable and OnDisable subscribe
 * and unsubscribe the handler.
 */
using UnityEngine;

/// <summary>
/// 基础攻击回气：目标打中别人时回复灵力，每次 MpHitRecover 点，另加造成伤害的 value 比例
/// </summary>
public class BasisManaHitRecoverBuff : Buff {
    float[] _value;

    float _curValue;

    public BasisManaHitRecoverBuff() {
    }

    public BasisManaHitRecoverBuff( int id, float[] duration, int descId, int fxId, int flag, float[] value ) : base(id, duration, descId, fxId, flag) {
        _value = value;
    }

    public void Init( int id, float[] duration, int descId, int fxId, int flag, float[] value ) {
        Init(id, duration, descId, fxId, flag);
        _value = value;
    }

    public float[] Value {
        get { return _value; }
        set { _value = value; }
    }

    public override Buff DeepClone() {
        return new BasisManaHitRecoverBuff(Id, Duration, DescId, FxId, Flag, _value);
    }

    public override void DeepClone( Buff buff ) {
        BasisManaHitRecoverBuff target = buff as BasisManaHitRecoverBuff;
        target.Init(Id, Duration, DescId, FxId, Flag, _value);
    }

    protected override void OnInit() {
        _curValue = GetLevelValue(_value);
    }

    protected override void OnEnable() {
        _target.OnHitEvent += OnHit;
    }

    protected override void OnReset() {
        OnInit();
    }

    protected override void OnDisable() {
        _target.OnHitEvent -= OnHit;
    }

    // 持续伤害和触发型攻击不回气
    void OnHit( BaseAttackState attack, HitType hitType ) {
        if (hitType == HitType.DOT || hitType == HitType.Trigger) {
            return;
        }

        ActorBasicState actor = _target.Actor;
        if (!actor.IsAlive) {
            return;
        }

        ActorAttackState suffererAttack = _target.Sufferer as ActorAttackState;
        // Negative injury counts as 0; e.g. MpHitRecover 5, injury 200 and fraction 0.02 give 9
        // mana, and a sufferer that is not an actor gives only the flat 5.
        float injury = suffererAttack != null ? Mathf.Max(0f, suffererAttack.Actor.LastInjury) : 0f;
        actor.Mana += actor.MpHitRecover + injury * _curValue;
    }
}
