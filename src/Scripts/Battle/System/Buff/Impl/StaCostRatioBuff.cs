/// <summary>
/// 耐力消耗：目标防御、闪避消耗耐力的倍率增加 value(负数为减少)
/// </summary>
public class StaCostRatioBuff : Buff {
    float[] _value;

    /// <summary>
    /// Holds what was added to AdditionalSpCostRatio, so removal subtracts the same value.
    /// </summary>
    float _curValue;

    public StaCostRatioBuff() {
    }

    public StaCostRatioBuff( int id, float[] duration, int descId, int fxId, int flag, float[] value ) : base(id, duration, descId, fxId, flag) {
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
        return new StaCostRatioBuff(Id, Duration, DescId, FxId, Flag, _value);
    }

    public override void DeepClone( Buff buff ) {
        StaCostRatioBuff target = buff as StaCostRatioBuff;
        target.Init(Id, Duration, DescId, FxId, Flag, _value);
    }

    /// <summary>
    /// Taking the old value off before adding the new one lets a level change replace the bonus
    /// rather than accumulate it.
    /// </summary>
    protected override void OnReset() {
        OnDisable();
        OnEnable();
    }

    protected override void OnEnable() {
        // The value comes from the level entry alone, with no stack scaling.
        _curValue = GetLevelValue(_value);
        _target.Actor.AdditionalSpCostRatio += _curValue;
    }

    protected override void OnDisable() {
        // After zeroing, a repeated disable subtracts nothing.
        _target.Actor.AdditionalSpCostRatio -= _curValue;
        _curValue = 0f;
    }
}
