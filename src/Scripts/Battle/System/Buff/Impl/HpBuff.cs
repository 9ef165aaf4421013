/// <summary>
/// 生命变化：目标回复(负数为损失) value 点生命(Relative 为生命上限的比例)；
/// interval 大于 0 时每 interval 秒一次，否则加上时一次
/// </summary>
public class HpBuff : Buff {

    /// <summary>
    /// One level's settings: the HP change and its tick interval. GetLevelValue picks one entry
    /// from the array for the current level.
    /// </summary>
    public struct Values {
        public float value;
        public float interval;

        public Values( float value, float interval ) {
            this.value = value;
            this.interval = interval;
        }
    }

    Values[] _values;

    ValueChangeType _changeType;

    /// <summary>
    /// Settings for the current level. OnInit caches them, and OnEnable, OnTick and ModifyHp read
    /// them.
    /// </summary>
    Values _curValue;

    public HpBuff() {
    }

    public HpBuff( int id, float[] duration, int descId, int fxId, int flag, Values[] values, ValueChangeType changeType ) : base(id, duration, descId, fxId, flag) {
        _values = values;
        _changeType = changeType;
    }

    public void Init( int id, float[] duration, int descId, int fxId, int flag, Values[] values, ValueChangeType changeType ) {
        Init(id, duration, descId, fxId, flag);
        _values = values;
        _changeType = changeType;
    }

    public Values[] HpValues {
        get { return _values; }
        set { _values = value; }
    }

    public ValueChangeType ChangeType {
        get { return _changeType; }
        set { _changeType = value; }
    }

    public override Buff DeepClone() {
        return new HpBuff(Id, Duration, DescId, FxId, Flag, _values, _changeType);
    }

    public override void DeepClone( Buff buff ) {
        HpBuff target = buff as HpBuff;
        // The cast expects buff to be an HpBuff. The values array is passed by reference, so
        // clones share the same array.
        target.Init(Id, Duration, DescId, FxId, Flag, _values, _changeType);
    }

    protected override void OnInit() {
        _curValue = GetLevelValue(_values);
        // One-shot values still get an UpdateInterval of 1 second. OnTick ignores those ticks
        // because it only acts when interval is above 0.
        UpdateInterval = _curValue.interval > 0f ? _curValue.interval : 1.0f;
    }

    protected override void OnEnable() {
        if (_curValue.interval <= 0f) {
            ModifyHp();
        }
    }

    /// <summary>
    /// Re-reading the level settings before OnEnable means a one-shot buff that is reapplied heals
    /// or damages again, at its new level.
    /// </summary>
    protected override void OnReset() {
        OnInit();
        OnEnable();
    }

    protected override void OnTick( float delta ) {
        if (_curValue.interval > 0f) {
            ModifyHp();
        }
    }

    void ModifyHp() {
        ActorBasicState actor = _target.Actor;
        // Dead targets are neither healed nor damaged, whether the change is immediate or
        // periodic.
        if (!actor.IsAlive) {
            return;
        }

        // Example: Relative with value 0.1 and MaxHealth 2000 gives 200. Absolute uses value as it
        // stands.
        float value = _changeType == ValueChangeType.Relative ? _curValue.value * actor.MaxHealth : _curValue.value;
        // Healing is scaled by FinalHpRecoverEnhancement, so 200 with 0.25 gives 250. Losses go to
        // OnDOT unscaled, as a positive amount and with the caster.
        if (value >= 0f) {
            actor.ModifyHealth(value * (1.0f + actor.FinalHpRecoverEnhancement));
        } else {
            actor.OnDOT(_caster, -value);
        }
    }
}
