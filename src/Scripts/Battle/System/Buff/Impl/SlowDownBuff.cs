/*
 * Applies a per-level speed multiplier through the actor's state proxy: values above 1 go to
 * SetSpeedUp and values below 1 go to SetSlowDown. _curValue remembers what was applied so
 * OnDisable can reset the same side to 1, and OnReset reapplies the value for the current level.
 */
using UnityEngine;

public class SlowDownBuff : Buff {
    float[] _value;
 
    /// <summary>
    /// The multiplier currently applied, where 1 means none. OnDisable uses it to decide which side
    /// to reset.
    /// </summary>
    float _curValue = 1.0f;

    public SlowDownBuff() {
    }

    public SlowDownBuff( int id, float[] duration, int descId, int fxId, int flag, float[] value ) : base(id, duration, descId, fxId, flag) {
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
        return new SlowDownBuff(Id, Duration, DescId, FxId, Flag, _value);
    }

    public override void DeepClone( Buff buff ) {
        SlowDownBuff target = buff as SlowDownBuff;
        target.Init(Id, Duration, DescId, FxId, Flag, _value);
    }

    protected override void OnReset() { 
        // A reset clears the current effect, then applies the value for the current level again.
        OnDisable(); 
        OnEnable();
    }

    protected override void OnEnable() {
        if (Level > _value.Length) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("SlowDownBuff {0}, Invalid level {1}", Id, Level));
            }
            return;
        }

        float value = _value[Level - 1];
        // A multiplier of exactly 1 would change nothing and is refused, leaving _curValue at 1.
        if (value == 1.0f) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("SlowDownBuff {0},Invalid Value 1", Id));
            }
            return;
        }

        _curValue = value;
        ActorStateProxy state = _target.Actor.ActorStateProxy;
        if (_curValue > 1.0f) {
            state.SetSpeedUp(_curValue);
        } else {
            state.SetSlowDown(_curValue);
        }
    }

    protected override void OnDisable() {
        ActorStateProxy state = _target.Actor.ActorStateProxy;
        if (_curValue > 1.0f) {
            state.SetSpeedUp(1.0f);
        } else {
            state.SetSlowDown(1.0f);
        }

        _curValue = 1.0f;
    }

    public override string GetDesc( int level ) {
        float duration = GetDuration(level);
        // Shows the change as the absolute value of 1 - value, so 0.7 shows 0.3 and 1.2 shows 0.2;
        // a level past the table shows 0.
        return string.Format(LanUtil.GetLanStr(DescId), Value.Length >= level ? Mathf.Abs(1 - Value[level - 1]) : 0, duration);
    }

}
