/// <summary>
/// 治疗效果：目标受到的回血效果增加 value(负数为减少)，可叠加
/// </summary>
public class HpRecoverEnhancementBuff : Buff {
    BuffValue[] _value;

    /// <summary>
    /// Holds the amount this instance added to the target. OnDisable subtracts exactly this amount
    /// even if the level or stack count has changed since.
    /// </summary>
    float _curValue;

    public HpRecoverEnhancementBuff() {
    }

    public HpRecoverEnhancementBuff( int id, float[] duration, int descId, int fxId, int flag, BuffValue[] value ) : base(id, duration, descId, fxId, flag) {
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
        return new HpRecoverEnhancementBuff(Id, Duration, DescId, FxId, Flag, _value);
    }

    public override void DeepClone( Buff buff ) {
        HpRecoverEnhancementBuff target = buff as HpRecoverEnhancementBuff;
        target.Init(Id, Duration, DescId, FxId, Flag, _value);
    }

    /// <summary>
    /// Removes the old contribution before adding one recomputed from the current level and
    /// OverlapCount, so a restack never counts twice.
    /// </summary>
    protected override void OnReset() {
        OnDisable();
        OnEnable();
    }

    protected override void OnEnable() {
        // The level entry is resolved for OverlapCount, so the added amount follows the current
        // stack count.
        _curValue = GetLevelValue(_value).GetValue(OverlapCount);
        _target.Actor.HpRecoverEnhancement += _curValue;
    }

    protected override void OnDisable() {
        // Zeroing after the subtraction makes a repeated OnDisable remove nothing.
        _target.Actor.HpRecoverEnhancement -= _curValue;
        _curValue = 0f;
    }
}
