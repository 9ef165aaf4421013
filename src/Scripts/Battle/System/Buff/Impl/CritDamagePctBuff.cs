/// <summary>
/// 暴击伤害：目标的暴击伤害比例增加 value，可叠加
/// </summary>
public class CritDamagePctBuff : Buff {
    BuffValue[] _value;

    /// <summary>
    /// Amount currently added to CritDamagePct, subtracted exactly in OnDisable.
    /// </summary>
    float _curValue;

    public CritDamagePctBuff() {
    }

    public CritDamagePctBuff( int id, float[] duration, int descId, int fxId, int flag, BuffValue[] value ) : base(id, duration, descId, fxId, flag) {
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
        return new CritDamagePctBuff(Id, Duration, DescId, FxId, Flag, _value);
    }

    public override void DeepClone( Buff buff ) {
        CritDamagePctBuff target = buff as CritDamagePctBuff;
        target.Init(Id, Duration, DescId, FxId, Flag, _value);
    }

    protected override void OnReset() {
        // Reset has already updated the level and OverlapCount, so removing and re-adding gives
        // the new stacked value instead of adding on top.
        OnDisable();
        OnEnable();
    }

    protected override void OnEnable() {
        // e.g. value 0.1 with maxCount 3 at 5 stacks gives 0.3.
        _curValue = GetLevelValue(_value).GetValue(OverlapCount);
        _target.CritDamagePct += _curValue;
    }

    protected override void OnDisable() {
        // Zeroing after the subtraction makes a repeated OnDisable harmless.
        _target.CritDamagePct -= _curValue;
        _curValue = 0f;
    }
}
