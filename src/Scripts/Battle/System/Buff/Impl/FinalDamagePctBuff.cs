/// <summary>
/// 最终伤害：目标造成的最终伤害比例增加 value，可叠加
/// </summary>
public class FinalDamagePctBuff : Buff {
    BuffValue[] _value;

    /// <summary>
    /// Amount currently added to AdditionalFinalDamagePct, kept so OnDisable removes exactly that
    /// much.
    /// </summary>
    float _curValue;

    public FinalDamagePctBuff() {
    }

    public FinalDamagePctBuff( int id, float[] duration, int descId, int fxId, int flag, BuffValue[] value ) : base(id, duration, descId, fxId, flag) {
        _value = value;
    }

    public void Init( int id, float[] duration, int descId, int fxId, int flag, BuffValue[] value ) {
        Init(id, duration, descId, fxId, flag);
        _value = value;
    }

    public BuffValue[] Values {
        get { return _value; }
        set { _value = value; }
    }

    public override Buff DeepClone() {
        return new FinalDamagePctBuff(Id, Duration, DescId, FxId, Flag, _value);
    }

    public override void DeepClone( Buff buff ) {
        FinalDamagePctBuff target = buff as FinalDamagePctBuff;
        target.Init(Id, Duration, DescId, FxId, Flag, _value);
    }

    protected override void OnReset() {
        // Reset has already set the new level and stack count, so removing first keeps the bonus
        // from being counted twice.
        OnDisable();
        OnEnable();
    }

    protected override void OnEnable() {
        // e.g. value 0.05 with maxValue 0.12 at 3 stacks gives 0.15, capped to 0.12.
        _curValue = GetLevelValue(_value).GetValue(OverlapCount);
        _target.AdditionalFinalDamagePct += _curValue;
    }

    protected override void OnDisable() {
        _target.AdditionalFinalDamagePct -= _curValue;
        // Zeroed, so a second OnDisable has no effect.
        _curValue = 0f;
    }
}
