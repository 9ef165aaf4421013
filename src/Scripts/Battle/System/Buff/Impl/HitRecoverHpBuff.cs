/// <summary>
/// 吸血：目标打中别人(Hit)或持续伤害生效(DOT)时，按造成伤害的 value 比例回复生命，可叠加
/// </summary>
public class HitRecoverHpBuff : Buff {

    /// <summary>
    /// Bit flags, so one buff can heal on hits, on DOT ticks, or on both (Hit | DOT).
    /// </summary>
    [System.Flags]
    public enum Type {
        Hit = 1 << 0,
        DOT = 1 << 1,
    }

    BuffValue[] _values;

    Type _recoverType;

    /// <summary>
    /// Stacked lifesteal fraction, computed from the current stack count in OnInit and OnReset.
    /// </summary>
    float _curValue;

    public HitRecoverHpBuff() {
    }

    public HitRecoverHpBuff( int id, float[] duration, int descId, int fxId, int flag, BuffValue[] values, Type recoverType ) : base(id, duration, descId, fxId, flag) {
        _values = values;
        _recoverType = recoverType;
    }

    public void Init( int id, float[] duration, int descId, int fxId, int flag, BuffValue[] values, Type recoverType ) {
        Init(id, duration, descId, fxId, flag);
        _values = values;
        _recoverType = recoverType;
    }

    public BuffValue[] Values {
        get { return _values; }
        set { _values = value; }
    }

    public Type RecoverType {
        get { return _recoverType; }
        set { _recoverType = value; }
    }

    public override Buff DeepClone() {
        return new HitRecoverHpBuff(Id, Duration, DescId, FxId, Flag, _values, _recoverType);
    }

    public override void DeepClone( Buff buff ) {
        HitRecoverHpBuff target = buff as HitRecoverHpBuff;
        target.Init(Id, Duration, DescId, FxId, Flag, _values, _recoverType);
    }

    protected override void OnInit() {
        // Enable sets the stack count to 1 before OnInit runs, so the first application uses one
        // stack.
        _curValue = GetLevelValue(_values).GetValue(OverlapCount);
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

    void OnHit( BaseAttackState attack, HitType hitType ) {
        // Trigger hits never heal; every other hit type counts as Hit, except DOT.
        if (hitType == HitType.Trigger) {
            return;
        }

        Type type = hitType == HitType.DOT ? Type.DOT : Type.Hit;
        if ((_recoverType & type) == 0) {
            return;
        }

        ActorAttackState suffererAttack = _target.Sufferer as ActorAttackState;
        ActorBasicState actor = _target.Actor;
        // An actor sufferer is needed to read LastInjury, and a dead target does not heal.
        if (suffererAttack == null || !actor.IsAlive) {
            return;
        }

        // e.g. last injury 300, fraction 0.1 and FinalHpRecoverEnhancement 0.2 give 36 health.
        float hp = suffererAttack.Actor.LastInjury * _curValue;
        if (hp > 0f) {
            actor.ModifyHealth(hp * (1.0f + actor.FinalHpRecoverEnhancement));
        }
    }
}
