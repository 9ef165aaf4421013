/// <summary>
/// 束缚：持续期间目标不能移动
/// </summary>
public class HoldBuff : Buff {
    public HoldBuff() {
    }

    public HoldBuff( int id, float[] duration, int descId, int fxId, int flag ) : base(id, duration, descId, fxId, flag) {
    }

    /// <summary>
    /// Builds a new HoldBuff from this template's base fields; the buff has no data of its own, so
    /// nothing else needs copying.
    /// </summary>
    public override Buff DeepClone() {
        return new HoldBuff(Id, Duration, DescId, FxId, Flag);
    }

    public override void DeepClone( Buff buff ) {
        // Writes the template's base fields into an existing buff through Init.
        buff.Init(Id, Duration, DescId, FxId, Flag);
    }

    protected override void OnEnable() {
        _target.Actor.ActorStateProxy.SetHold(true);
    }

    /// <summary>
    /// Clears the hold flag that OnEnable set, so the two hooks must stay paired.
    /// </summary>
    protected override void OnDisable() {
        _target.Actor.ActorStateProxy.SetHold(false);
    }
}
