/// <summary>
/// 持续伤害：目标每秒损失生命，Absolute 为 abs 点，Relative 为生命上限的 relative 比例(max 大于 0 时不超过 max)，
/// 受目标的持续伤害减免影响
/// </summary>
public class DOTBuff : Buff {

    /// <summary>
    /// One level's damage settings; _changeType decides which fields are used.
    /// </summary>
    public struct Values {
        public float abs;
        public float relative;
        public float max;
    }

    Values[] _values;

    ValueChangeType _changeType;

    /// <summary>
    /// Picked for the current level in OnInit and again in OnReset; the stack count does not affect
    /// it.
    /// </summary>
    Values _curValue;

    public DOTBuff() {
    }

    public DOTBuff( int id, float[] duration, int descId, int fxId, int flag, Values[] values, ValueChangeType changeType ) : base(id, duration, descId, fxId, flag) {
        _values = values;
        _changeType = changeType;
    }

    public void Init( int id, float[] duration, int descId, int fxId, int flag, Values[] values, ValueChangeType changeType ) {
        Init(id, duration, descId, fxId, flag);
        _values = values;
        _changeType = changeType;
    }

    public Values[] DotValues {
        get { return _values; }
        set { _values = value; }
    }

    public ValueChangeType ChangeType {
        get { return _changeType; }
        set { _changeType = value; }
    }

    public override Buff DeepClone() {
        return new DOTBuff(Id, Duration, DescId, FxId, Flag, _values, _changeType);
    }

    public override void DeepClone( Buff buff ) {
        DOTBuff target = buff as DOTBuff;
        target.Init(Id, Duration, DescId, FxId, Flag, _values, _changeType);
    }

    protected override void OnInit() {
        _curValue = GetLevelValue(_values);
    }

    protected override void OnReset() {
        OnInit();
    }

    /// <summary>
    /// Damage per OnTick does not scale with delta, so it applies once per UpdateInterval (1 s by
    /// default).
    /// </summary>
    protected override void OnTick( float delta ) {
        ActorBasicState actor = _target.Actor;
        // A dead target takes nothing, and nothing is dealt without a caster to pass to OnDOT.
        if (!actor.IsAlive || _caster == null) {
            return;
        }

        float injury = _curValue.abs;
        if (_changeType == ValueChangeType.Relative) {
            // e.g. relative 0.02 of max health 10000 gives 200, capped to 150 when max is 150;
            // absolute mode ignores relative and max.
            injury = _curValue.relative * actor.MaxHealth;
            if (_curValue.max > 0f && injury > _curValue.max) {
                injury = _curValue.max;
            }
        }

        // Multiplied by the target's FinalMitigationDotHurtPct; a result of 0 or less deals no
        // damage.
        injury *= actor.FinalMitigationDotHurtPct;
        if (injury > 0f) {
            actor.OnDOT(_caster, injury);
        }
    }
}
