/// <summary>
/// 禁锢：持续期间目标被冻住，不能移动和行动
/// </summary>
public class FreezeBuff : Buff {
    public FreezeBuff() {
    }

    public FreezeBuff( int id, float[] duration, int descId, int fxId, int flag ) : base(id, duration, descId, fxId, flag) {
    }

    public override Buff DeepClone() {
        return new FreezeBuff(Id, Duration, DescId, FxId, Flag);
    }

    public override void DeepClone( Buff buff ) {
        // Uses the base Init, since this buff has no extra fields.
        buff.Init(Id, Duration, DescId, FxId, Flag);
    }

    protected override void OnEnable() {
        // Set here and cleared in OnDisable; a Reset keeps the freeze on, because OnReset is not
        // overridden and only the timer refreshes.
        _target.Actor.ActorStateProxy.SetFreeze(true);
    }

    protected override void OnDisable() {
        _target.Actor.ActorStateProxy.SetFreeze(false);
    }
}
