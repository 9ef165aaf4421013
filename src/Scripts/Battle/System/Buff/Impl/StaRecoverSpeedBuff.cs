/// <summary>
/// 耐力恢复速度：目标每秒恢复的耐力(占耐力上限的比例)增加 value
/// </summary>
public class StaRecoverSpeedBuff : Buff {
    float[] _value;

    /// <summary>
    /// Holds the fraction added to AdditionalSpRecoverSpeedPct, so OnDisable subtracts that same
    /// fraction.
    /// </summary>
    float _curValue;

    public StaRecoverSpeedBuff() {
    }

    public StaRecoverSpeedBuff( int id, float[] duration, int descId, int fxId, int flag, float[] value ) : base(id, duration, descId, fxId, flag) {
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
        return new StaRecoverSpeedBuff(Id, Duration, DescId, FxId, Flag, _value);
    }

    public override void DeepClone( Buff buff ) {
        StaRecoverSpeedBuff target = buff as StaRecoverSpeedBuff;
        target.Init(Id, Duration, DescId, FxId, Flag, _value);
    }

    /// <summary>
    /// The old fraction is removed before the new one is added, so a reset never leaves two
    /// contributions on the target.
    /// </summary>
    protected override void OnReset() {
        OnDisable();
        OnEnable();
    }

    protected override void OnEnable() {
        // The value is read per level only. Extra stacks do not change it.
        _curValue = GetLevelValue(_value);
        _target.Actor.AdditionalSpRecoverSpeedPct += _curValue;
    }

    protected override void OnDisable() {
        // Clearing after subtraction means a later disable without a new enable changes nothing.
        _target.Actor.AdditionalSpRecoverSpeedPct -= _curValue;
        _curValue = 0f;
    }
}
