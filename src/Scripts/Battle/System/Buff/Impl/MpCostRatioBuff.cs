/// <summary>
/// 灵力消耗：目标放技能消耗灵力的倍率增加 value(负数为减少)，可叠加
/// </summary>
public class MpCostRatioBuff : Buff {
    BuffValue[] _value;

    /// <summary>
    /// Holds the contribution currently applied to AdditionalMpCostRatio. It is kept so that
    /// removal matches what was added.
    /// </summary>
    float _curValue;

    public MpCostRatioBuff() {
    }

    public MpCostRatioBuff( int id, float[] duration, int descId, int fxId, int flag, BuffValue[] value ) : base(id, duration, descId, fxId, flag) {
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
        return new MpCostRatioBuff(Id, Duration, DescId, FxId, Flag, _value);
    }

    public override void DeepClone( Buff buff ) {
        MpCostRatioBuff target = buff as MpCostRatioBuff;
        target.Init(Id, Duration, DescId, FxId, Flag, _value);
    }

    /// <summary>
    /// Undo, then reapply: the ratio is recomputed from the current level and stack count without
    /// double-counting.
    /// </summary>
    protected override void OnReset() {
        OnDisable();
        OnEnable();
    }

    protected override void OnEnable() {
        // The value is taken for OverlapCount, so more stacks can give a larger ratio change.
        _curValue = GetLevelValue(_value).GetValue(OverlapCount);
        _target.Actor.AdditionalMpCostRatio += _curValue;
    }

    protected override void OnDisable() {
        _target.Actor.AdditionalMpCostRatio -= _curValue;
        // Zeroing after removal keeps repeated OnDisable calls harmless.
        _curValue = 0f;
    }
}
