/// <summary>
/// 基础受伤回气：目标受伤时回复灵力，每次 MpHurtRecover 点，另加所受伤害的 value 比例
/// </summary>
public class BasisManaHurtRecoverBuff : Buff {
    float[] _value;

    /// <summary>
    /// Fraction of damage taken that becomes mana, read for the current level in OnInit and
    /// refreshed by OnReset.
    /// </summary>
    float _curValue;

    public BasisManaHurtRecoverBuff() {
    }

    public BasisManaHurtRecoverBuff( int id, float[] duration, int descId, int fxId, int flag, float[] value ) : base(id, duration, descId, fxId, flag) {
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
        return new BasisManaHurtRecoverBuff(Id, Duration, DescId, FxId, Flag, _value);
    }

    public override void DeepClone( Buff buff ) {
        BasisManaHurtRecoverBuff target = buff as BasisManaHurtRecoverBuff;
        target.Init(Id, Duration, DescId, FxId, Flag, _value);
    }

    protected override void OnInit() {
        _curValue = GetLevelValue(_value);
    }

    protected override void OnEnable() {
        // Subscribed here and removed in OnDisable, so the handler runs only while the buff is
        // enabled.
        _target.Actor.OnHealthChangedEvent += OnHealthChanged;
    }

    protected override void OnReset() {
        OnInit();
    }

    protected override void OnDisable() {
        _target.Actor.OnHealthChangedEvent -= OnHealthChanged;
    }

    void OnHealthChanged( float delta, ActorBasicState.HpChangeMiscType type ) {
        ActorBasicState actor = _target.Actor;
        // Only health losses (negative delta) on a living actor count; heals and zero changes are
        // ignored.
        if (delta >= 0f || !actor.IsAlive) {
            return;
        }

        // Delta is negative, so subtracting it adds mana; e.g. MpHurtRecover 3, delta -100 and
        // fraction 0.05 give 8.
        actor.Mana += actor.MpHurtRecover - delta * _curValue;
    }
}
