/*
 * Alternates the target between an off phase of interval seconds and an active phase of duration
 * seconds, both taken from the NegativeTime entry for the buff's level. Each activation clears the
 * target's buffs flagged Negative and turns SetNegativeBuffEnable on through the actor's state
 * proxy. The end of an active phase, or disabling the buff, turns it off. OnInit loads the timers,
 * OnEnable and OnReset start an active phase at once only when the interval is zero, and OnTick
 * runs both timers down.
 */
using UnityEngine;

public class ClearNegativeBuff : Buff {

    public struct NegativeTime {
        public float interval;
        public float duration;
    }

    NegativeTime[] _values;

    NegativeTime _buffValue;

    float _intervalLeft;

    float _durationLeft;

    public ClearNegativeBuff() {
    }

    public ClearNegativeBuff( int id, float[] duration, int descId, int fxId, int flag, NegativeTime[] values ) : base(id, duration, descId, fxId, flag) {
        _values = values;
    }

    public NegativeTime[] Values {
        get { return _values; }
        set { _values = value; }
    }

    public override Buff DeepClone() {
        return new ClearNegativeBuff(Id, Duration, DescId, FxId, Flag, _values);
    }

    public override void DeepClone( Buff buff ) {
        ClearNegativeBuff target = buff as ClearNegativeBuff;
        target.Init(Id, Duration, DescId, FxId, Flag, _values);
    }

    public void Init( int id, float[] duration, int descId, int fxId, int flag, NegativeTime[] values ) {
        Init(id, duration, descId, fxId, flag);
        _values = values;
    }

    protected override void OnInit() {
        if (Level > _values.Length) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("ClearNegativeBuff {0}, No _value for level {1}", Id, Level));
            }
            // A level past the table gets zero times, so the buff turns on at enable and stays on
            // until it is disabled.
            _buffValue = new NegativeTime();
        } else {
            _buffValue = _values[Level - 1];
        }

        _intervalLeft = _buffValue.interval;
        _durationLeft = _buffValue.duration;

    }

    protected override void OnEnable() {
        // With a zero interval the active phase starts at once; otherwise the first activation
        // waits for OnTick to run the interval down.
        if (_intervalLeft == 0) {
            _durationLeft = _buffValue.duration;
            EnableNegativeBuff();
        }
    }

    protected override void OnReset() {
        if (_intervalLeft == 0) {
            _durationLeft = _buffValue.duration;
            EnableNegativeBuff();
        }
    }

    protected override void OnDisable() {
        DisableNegativeBuff();
    }

    protected override void OnTick( float delta ) {
        // For example, with interval 3 and duration 2, the interval drops below 0 after about 3
        // seconds of ticks and the buff activates. About 2 seconds later the duration drops below
        // 0, the interval reloads to 3, and the buff deactivates.
        if (_intervalLeft > 0) {
            _intervalLeft -= delta;

            if (_intervalLeft < 0) {
                _durationLeft = _buffValue.duration;
                EnableNegativeBuff();
            }
        }

        if (_durationLeft > 0) {
            _durationLeft -= delta;

            if (_durationLeft < 0) {
                _intervalLeft = _buffValue.interval;
                DisableNegativeBuff();
            }
        }
    }

    private void EnableNegativeBuff() {
        _target.ClearBuff(BuffFlag.Negative);
        _target.Actor.ActorStateProxy.SetNegativeBuffEnable(true);
    }

    private void DisableNegativeBuff() {
        _target.Actor.ActorStateProxy.SetNegativeBuffEnable(false);
    }

    public override bool IsOverlapped {
        get { return false; }
    }

    public override string GetDesc( int level ) {
        if (level > _values.Length) {
            // Levels past the table fall back to the last entry; for example, level 5 with 3
            // entries shows level 3's duration.
            level = _values.Length;
        }
        float duration = _values[level - 1].duration;
        return string.Format(LanUtil.GetLanStr(DescId), duration);
    }

}
