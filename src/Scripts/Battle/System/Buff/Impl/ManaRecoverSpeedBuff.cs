/// <summary>
/// 灵力恢复速度：目标的回气速度(MpRecoverSpeed，每秒)增加 value
/// </summary>
public class ManaRecoverSpeedBuff : Buff {
    float[] _value;

    /// <summary>
    /// Holds the exact amount added to AdditionalMpRecoverSpeed, so OnDisable can take back the
    /// same amount.
    /// </summary>
    float _curValue;

    public ManaRecoverSpeedBuff() {
    }

    public ManaRecoverSpeedBuff( int id, float[] duration, int descId, int fxId, int flag, float[] value ) : base(id, duration, descId, fxId, flag) {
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
        return new ManaRecoverSpeedBuff(Id, Duration, DescId, FxId, Flag, _value);
    }

    public override void DeepClone( Buff buff ) {
        ManaRecoverSpeedBuff target = buff as ManaRecoverSpeedBuff;
        target.Init(Id, Duration, DescId, FxId, Flag, _value);
    }

    /// <summary>
    /// Subtracts first and then adds the value for the current level, so a reset changes the bonus
    /// instead of stacking it.
    /// </summary>
    protected override void OnReset() {
        OnDisable();
        OnEnable();
    }

    protected override void OnEnable() {
        // The value depends on the level only. OverlapCount plays no part here, unlike the
        // stacking buffs.
        _curValue = GetLevelValue(_value);
        _target.Actor.AdditionalMpRecoverSpeed += _curValue;
    }

    protected override void OnDisable() {
        // Resetting to 0 means a second OnDisable without an OnEnable leaves the target unchanged.
        _target.Actor.AdditionalMpRecoverSpeed -= _curValue;
        _curValue = 0f;
    }
}
