/*
 * Base class for battle buffs: it stores per-level durations and drives a fixed lifecycle that
 * subclasses join through OnInit, InitLeftTime, OnEnable, OnReset, OnTick and OnDisable. Enable
 * sets the level, caster and target, starts the timer (OnInit, then InitLeftTime), adds the effect
 * and calls OnEnable. Reset reapplies the same buff with a new level and stack count. Disable runs
 * OnDisable, removes the effect and drops both actors. Tick counts the timer down, calls OnTick
 * once per UpdateInterval and, on expiry, asks the target to remove the buff.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;

/// <summary>
/// 战斗 Buff 基类。模板由 BuffManager 从 BuffConfig(json，按 id)加载，角色加 buff 时按模板复制一份(DeepClone)。
/// 施法者(_caster)把 buff 加到目标(_target)身上：Enable 时按等级取持续时间，OnInit 后 OnEnable 生效；
/// 目标每次 Tick 时倒计时，每隔 UpdateInterval 调一次 OnTick；时间到了从目标身上移除(Disable → OnDisable)。
/// 持续时间 <= 0 的 buff 没有时限(被动/默认 buff)，一直到目标移除或清空它。
/// </summary>
public abstract class Buff {
    /// <summary>
    /// Seconds between OnTick calls unless a subclass changes UpdateInterval.
    /// </summary>
    const float DEFAULT_UPDATE_INTERVAL = 1.0f;

    /// <summary>
    /// Tolerance so float drift does not delay OnTick by a whole interval; e.g. delta 0.9995
    /// against interval 1 still fires.
    /// </summary>
    const float TIME_EPSILON = 0.001f;

    int _id;

    /// <summary>
    /// Plain per-level seconds; Encrypt moves them into _encryptedDuration and nulls this field,
    /// and the setter does the reverse, so at most one of the two is non-null.
    /// </summary>
    float[] _duration;

    ObscuredFloat[] _encryptedDuration;

    int _descId;

    int _fxId;

    int _flag;

    /// <summary>
    /// 1-based; GetDuration and GetLevelValue clamp it into each array's range.
    /// </summary>
    int _level = 1;

    float _durationLeft;

    int _overlapCount;

    float _updateInterval = DEFAULT_UPDATE_INTERVAL;

    /// <summary>
    /// Buff time of the last OnTick; -1 means not yet set.
    /// </summary>
    float _lastUpdateTime;

    bool _isEnabled;

    protected ActorAttackState _caster;

    protected ActorAttackState _target;

    public Buff() {
    }

    public Buff( int id, float[] duration, int descId, int fxId, int flag ) {
        Init(id, duration, descId, fxId, flag);
    }

    public void Init( int id, float[] duration, int descId, int fxId, int flag ) {
        _id = id;
        Duration = duration;
        _descId = descId;
        _fxId = fxId;
        _flag = flag;
    }

    public int Id {
        get { return _id; }
        set { _id = value; }
    }

    /// <summary>
    /// 各等级的持续时间(秒)
    /// </summary>
    public float[] Duration {
        // When encrypted, this returns a freshly decrypted copy, so edits to the result do not
        // touch the stored durations; otherwise it returns the stored array itself.
        get {
            if (_encryptedDuration == null) {
                return _duration;
            }

            float[] duration = new float[_encryptedDuration.Length];
            for (int i = 0; i < duration.Length; ++i) {
                duration[i] = _encryptedDuration[i];
            }
            return duration;
        }
        set {
            _duration = value;
            _encryptedDuration = null;
        }
    }

    public int DescId {
        get { return _descId; }
        set { _descId = value; }
    }

    public int FxId {
        get { return _fxId; }
        set { _fxId = value; }
    }

    /// <summary>
    /// BuffFlag 按位组合
    /// </summary>
    public int Flag {
        get { return _flag; }
        set { _flag = value; }
    }

    [JsonIgnore]
    public int Level {
        get { return _level; }
    }

    /// <summary>
    /// 剩余时间，小于 0 表示没有时限
    /// </summary>
    [JsonIgnore]
    public float DurationLeft {
        get { return _durationLeft; }
        protected set { _durationLeft = value; }
    }

    /// <summary>
    /// 叠加层数：加上时为 1，每再加一次加 1(或按同步来的层数)
    /// </summary>
    protected int OverlapCount {
        get { return _overlapCount; }
    }

    [JsonIgnore]
    public virtual float LeftTime {
        get { return _durationLeft; }
    }

    [JsonIgnore]
    public bool IsEnabled {
        get { return _isEnabled; }
    }

    [JsonIgnore]
    public virtual BuffType BaseType {
        get { return BuffType.Normal; }
    }

    /// <summary>
    /// 同一个 buff 再次加到目标身上时是否覆盖：覆盖的 buff 先失效(OnDisable)，再按新的等级、施法者从头生效
    /// (OnInit、OnEnable)；不覆盖的只刷新时间并调 OnReset
    /// </summary>
    [JsonIgnore]
    public virtual bool IsOverlapped {
        get { return false; }
    }

    /// <summary>
    /// 能否被清除(净化、免疫)：有时限的 buff 可以，没有时限的被动/默认 buff 不行
    /// </summary>
    [JsonIgnore]
    public bool CanBeImmune {
        get { return _durationLeft >= 0f; }
    }

    protected float UpdateInterval {
        get { return _updateInterval; }
        set { _updateInterval = value; }
    }

    protected string TargetCharName {
        get { return _target != null ? _target.name : string.Empty; }
    }

    public abstract Buff DeepClone();

    public abstract void DeepClone( Buff buff );

    /// <summary>
    /// 模板加载后调用：持续时间改用加密的值保存
    /// </summary>
    public void Encrypt() {
        if (_duration == null) {
            return;
        }

        // Clones made through DeepClone pass this class's Duration getter, which decrypts, so a
        // clone holds a plain array even when its template is encrypted.
        _encryptedDuration = new ObscuredFloat[_duration.Length];
        for (int i = 0; i < _duration.Length; ++i) {
            _encryptedDuration[i] = _duration[i];
        }
        _duration = null;
    }

    public float GetDuration( int level ) {
        float[] duration = Duration;
        if (duration == null || duration.Length == 0) {
            return 0f;
        }

        // e.g. durations {5, 8}: level 3 gives 8 s, level 0 gives 5 s.
        level = Mathf.Clamp(level, 1, duration.Length);
        return duration[level - 1];
    }

    public void Enable( int level, ActorAttackState caster, ActorAttackState target ) {
        _level = level;
        _caster = caster;
        _target = target;
        _isEnabled = true;
        // Makes the first Tick set up the OnTick timer.
        _lastUpdateTime = -1f;
        _overlapCount = 1;

        // The timer starts before the effect and OnEnable, so values that OnInit reads are ready
        // when OnEnable applies them.
        StartDuration();

        if (_fxId > 0) {
            _target.Actor.UpdateActorEffect(_fxId, ActorEffectUpdateMode.Add);
        }

        OnEnable();
    }

    public void Reset( int level, ActorAttackState caster, int overCount ) {
        if (!_isEnabled) {
            return;
        }

        _level = level;
        _caster = caster;
        // A positive overCount sets the stack count directly; otherwise one stack is added, e.g. 2
        // becomes 3.
        _overlapCount = overCount > 0 ? overCount : _overlapCount + 1;

        if (IsOverlapped) {
            OnDisable();
            StartDuration();
            OnEnable();
        } else {
            // Without overlap only the remaining time is refreshed (OnInit and InitLeftTime are
            // not run again); OnReset lets subclasses reapply values for the new level or stacks.
            float duration = GetDuration(level);
            _durationLeft = duration > 0f ? duration : -1f;
            OnReset();
        }
    }

    public void Disable() {
        if (!_isEnabled) {
            return;
        }

        // Cleared first, so any re-entrant Disable returns at the guard above.
        _isEnabled = false;
        OnDisable();

        if (_fxId > 0) {
            _target.Actor.UpdateActorEffect(_fxId, ActorEffectUpdateMode.Remove);
        }

        // Caster and target are dropped only after OnDisable and the effect removal, because both
        // still use them.
        _caster = null;
        _target = null;
    }

    /// <summary>
    /// 目标每隔一小段时间调用：time 为当前 buff 时间，intervalTime 为距上次调用的时间
    /// </summary>
    public void Tick( float time, float intervalTime ) {
        if (!_isEnabled) {
            return;
        }

        bool isTimeUp = false;
        if (_durationLeft >= 0f) {
            // Unlimited buffs (-1) skip the countdown; e.g. 0.3 s left and an interval of 0.5
            // clamp to 0, and the time is up.
            _durationLeft = Mathf.Max(0f, _durationLeft - intervalTime);
            isTimeUp = _durationLeft <= 0f;
        }

        if (_lastUpdateTime < 0f) {
            // Backdated by one call interval, so the first call measures a delta of intervalTime
            // rather than the whole buff time.
            _lastUpdateTime = time - intervalTime;
        }

        float delta = time - _lastUpdateTime;
        if (delta >= _updateInterval - TIME_EPSILON) {
            _lastUpdateTime = time;
            OnTick(delta);
        }

        // OnTick still runs on the last tick before removal; the recheck skips Finish if the buff
        // was disabled during OnTick.
        if (isTimeUp && _isEnabled) {
            Finish();
        }
    }

    /// <summary>
    /// Overwrites the remaining time (negative means unlimited) and notifies subclasses through
    /// InitLeftTime, without running OnInit again.
    /// </summary>
    public void ResetLeftTime( float leftTime ) {
        _durationLeft = leftTime;
        InitLeftTime(leftTime);
    }

    public virtual string GetDesc( int level ) {
        // The description text is a format string whose {0} receives this level's duration.
        return string.Format(LanUtil.GetLanStr(DescId), GetDuration(level));
    }

    /// <summary>
    /// 取当前等级的数值，等级超出时取最高一级
    /// </summary>
    protected T GetLevelValue<T>( T[] values ) {
        if (values == null || values.Length == 0) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("{0} {1}, No value!", GetType().Name, Id));
            }
            return default(T);
        }

        if (_level > values.Length && Global.DEBUG) {
            Debug.LogWarning(string.Format("{0} {1}, No value for level {2}", GetType().Name, Id, _level));
        }
        // Levels below 1 use the first entry; e.g. 3 values at level 5 read values[2].
        return values[Mathf.Clamp(_level, 1, values.Length) - 1];
    }

    void StartDuration() {
        float duration = GetDuration(_level);
        _durationLeft = duration > 0f ? duration : -1f;

        OnInit();
        InitLeftTime(_durationLeft);
    }

    // 时间到了：从目标身上移除(目标调 Disable)
    void Finish() {
        ActorAttackState target = _target;
        // The target's RemoveBuff is tried first; if there is no target or RemoveBuff returns
        // false, the buff disables itself so it does not stay enabled at zero time.
        if (target == null || !target.RemoveBuff(_id)) {
            Disable();
        }
    }

    /// <summary>
    /// Called after OnInit with the starting remaining time, and from ResetLeftTime; -1 means
    /// unlimited.
    /// </summary>
    protected virtual void InitLeftTime( float initLeftTime ) {
    }

    protected virtual void OnInit() {
    }

    protected virtual void OnEnable() {
    }

    protected virtual void OnReset() {
    }

    protected virtual void OnDisable() {
    }

    protected virtual void OnTick( float delta ) {
    }
}
