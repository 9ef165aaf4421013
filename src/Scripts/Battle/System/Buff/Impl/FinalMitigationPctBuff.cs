/// <summary>
/// 最终减伤：目标的最终减伤比例增加 value，可叠加
/// </summary>
public class FinalMitigationPctBuff : Buff {
    BuffValue[] _value;

    /// <summary>
    /// Amount currently added to the actor's AdditionalFinalMitigationPct, subtracted exactly on
    /// disable.
    /// </summary>
    float _curValue;

    public FinalMitigationPctBuff() {
    }

    public FinalMitigationPctBuff( int id, float[] duration, int descId, int fxId, int flag, BuffValue[] value ) : base(id, duration, descId, fxId, flag) {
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
        return new FinalMitigationPctBuff(Id, Duration, DescId, FxId, Flag, _value);
    }

    public override void DeepClone( Buff buff ) {
        FinalMitigationPctBuff target = buff as FinalMitigationPctBuff;
        target.Init(Id, Duration, DescId, FxId, Flag, _value);
    }

    protected override void OnReset() {
        OnDisable();
        // Re-adding after removal applies the stack count Reset just set, e.g. 0.1 per stack going
        // from 1 to 2 stacks changes 0.1 to 0.2.
        OnEnable();
    }

    protected override void OnEnable() {
        _curValue = GetLevelValue(_value).GetValue(OverlapCount);
        // Unlike the final damage buff, this stat lives on the actor state rather than the attack
        // state.
        _target.Actor.AdditionalFinalMitigationPct += _curValue;
    }

    protected override void OnDisable() {
        _target.Actor.AdditionalFinalMitigationPct -= _curValue;
        _curValue = 0f;
    }
}
