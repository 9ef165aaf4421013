/// <summary>
/// 基础回气：加上 delay 秒后，每 interval 秒回复灵力 value(isPct 时为灵力上限的比例)，
/// 另按目标的回气速度(MpRecoverSpeed，每秒)回复
/// </summary>
public class BasisManaRecoverBuff : Buff {
    float[] _value;

    bool _isPct;

    /// <summary>
    /// Seconds between OnTick calls; 0 or less falls back to 1 in OnInit.
    /// </summary>
    float _interval;

    float _delay;

    float _curValue;

    /// <summary>
    /// Reset to _delay in OnInit but not in OnReset, so a non-overlapping refresh does not restart
    /// the wait.
    /// </summary>
    float _delayLeft;

    public BasisManaRecoverBuff() {
    }

    public BasisManaRecoverBuff( int id, float[] duration, int descId, int fxId, int flag, float[] value, bool isPct, float interval, float delay )
        : base(id, duration, descId, fxId, flag) {
        _value = value;
        _isPct = isPct;
        _interval = interval;
        _delay = delay;
    }

    public void Init( int id, float[] duration, int descId, int fxId, int flag, float[] value, bool isPct, float interval, float delay ) {
        Init(id, duration, descId, fxId, flag);
        _value = value;
        _isPct = isPct;
        _interval = interval;
        _delay = delay;
    }

    public float[] Value {
        get { return _value; }
        set { _value = value; }
    }

    public bool IsPct {
        get { return _isPct; }
        set { _isPct = value; }
    }

    public float Interval {
        get { return _interval; }
        set { _interval = value; }
    }

    public float Delay {
        get { return _delay; }
        set { _delay = value; }
    }

    public override Buff DeepClone() {
        return new BasisManaRecoverBuff(Id, Duration, DescId, FxId, Flag, _value, _isPct, _interval, _delay);
    }

    public override void DeepClone( Buff buff ) {
        BasisManaRecoverBuff target = buff as BasisManaRecoverBuff;
        target.Init(Id, Duration, DescId, FxId, Flag, _value, _isPct, _interval, _delay);
    }

    protected override void OnInit() {
        _curValue = GetLevelValue(_value);
        _delayLeft = _delay;
        // Changes the base class's tick spacing, so the delta each OnTick receives is about this
        // interval.
        UpdateInterval = _interval > 0f ? _interval : 1.0f;
    }

    protected override void OnReset() {
        // Only the amount is refreshed for the new level; the delay and interval keep running.
        _curValue = GetLevelValue(_value);
    }

    protected override void OnTick( float delta ) {
        if (_delayLeft > 0f) {
            // Ticks during the delay only count it down and grant nothing; e.g. delay 2 with
            // interval 1 skips the first two ticks.
            _delayLeft -= delta;
            return;
        }

        ActorBasicState actor = _target.Actor;
        if (!actor.IsAlive) {
            return;
        }

        float mana = _isPct ? _curValue * actor.MaxMana : _curValue;
        // MpRecoverSpeed is per second, so it is scaled by the delta since the last OnTick; e.g.
        // 0.01 of max mana 500 plus speed 2 over 1 s gives 7.
        actor.Mana += mana + actor.MpRecoverSpeed * delta;
    }
}
