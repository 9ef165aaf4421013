/*
 * Carries only the base buff fields: enable and disable do nothing here, DeepClone copies the base
 * data, and GetDesc formats the description with the level's duration.
 */
using UnityEngine;

public class UnbeatableBuff : Buff {
    public UnbeatableBuff() {
    }

    public UnbeatableBuff( int id, float[] duration, int descId, int fxId, int flag ) : base(id, duration, descId, fxId, flag) {
    }

    public override Buff DeepClone() {
        return new UnbeatableBuff(Id, Duration, DescId, FxId, Flag);
    }

    public override void DeepClone( Buff buff ) {
        buff.Init(Id, Duration, DescId, FxId, Flag);
    }

    protected override void OnEnable() {
    }

    protected override void OnDisable() {
    }

    public override string GetDesc( int level ) {
        float duration = GetDuration(level);
        return string.Format(LanUtil.GetLanStr(DescId), duration);
    }
}
