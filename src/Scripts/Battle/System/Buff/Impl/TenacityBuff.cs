/// <summary>
/// 韧性：目标增加 value 点额外韧性(霸体)
/// </summary>
public class TenacityBuff : Buff {
    float[] _value;

    /// <summary>
    /// Holds the tenacity amount passed to AddAdditionalTenacity, so RemoveAdditionalTenacity gets
    /// the same amount back.
    /// </summary>
    float _curValue;

    public TenacityBuff() {
    }

    public TenacityBuff( int id, float[] duration, int descId, int fxId, int flag, float[] value ) : base(id, duration, descId, fxId, flag) {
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
        return new TenacityBuff(Id, Duration, DescId, FxId, Flag, _value);
    }

    public override void DeepClone( Buff buff ) {
        TenacityBuff target = buff as TenacityBuff;
        target.Init(Id, Duration, DescId, FxId, Flag, _value);
    }

    /// <summary>
    /// Removing before re-adding means a reset swaps the tenacity amount instead of adding a second
    /// one.
    /// </summary>
    protected override void OnReset() {
        OnDisable();
        OnEnable();
    }

    protected override void OnEnable() {
        // Tenacity depends on the level entry alone, not on stack count.
        _curValue = GetLevelValue(_value);
        _target.Actor.AddAdditionalTenacity(_curValue);
    }

    protected override void OnDisable() {
        _target.Actor.RemoveAdditionalTenacity(_curValue);
        // Zeroed so a repeated disable removes nothing more.
        _curValue = 0f;
    }
}
