/// <summary>
/// Sets the target's stun state through its state proxy on enable and clears it on disable; the
/// description shows the level's duration.
/// </summary>
public class StunBuff : Buff {
    public StunBuff() {
    }

    public StunBuff( int id, float[] duration, int descId, int fxId, int flag ) : base(id, duration, descId, fxId, flag) {
    }

    public override Buff DeepClone() {
        return new StunBuff(Id, Duration, DescId, FxId, Flag);
    }

    public override void DeepClone( Buff buff ) {
        // Calls the base Init on the given buff, so no cast to StunBuff is needed and there are no
        // extra fields to copy.
        buff.Init(Id, Duration, DescId, FxId, Flag);
    }

    protected override void OnEnable() {
        _target.Actor.ActorStateProxy.SetStun(true);
    }

    protected override void OnDisable() {
        _target.Actor.ActorStateProxy.SetStun(false);
    }

    public override string GetDesc( int level ) {
        float duration = GetDuration(level);
        return string.Format(LanUtil.GetLanStr(DescId), duration);
    }
}
