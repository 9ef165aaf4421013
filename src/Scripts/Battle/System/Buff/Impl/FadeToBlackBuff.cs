/// <summary>
/// Declares AttributeOffset, which pairs a BuffAttributeType with a value, and FadeToBlackBuff, a
/// countdown buff. Its LeftTime comes only from InitLeftTime, and debug builds log the rounded-up
/// time left on every tick. When the buff is disabled, it blocks attribute reset on the target and
/// deals damage equal to the target's current health through OnDOT.
/// </summary>
public struct AttributeOffset
{
    public BuffAttributeType type;
    public float value;
    public AttributeOffset(BuffAttributeType type, float value)
    {
        this.type = type;
        this.value = value;
    }
}

public class FadeToBlackBuff : Buff
{
    public override BuffType BaseType
    {
        get { return BuffType.FadeToBlackBuff; }
    }

    float _initLeftTime;

    public FadeToBlackBuff() {
    }

    public FadeToBlackBuff(int id, float[] duration, int descId, int fxId, int flag) : base(id, duration, descId, fxId, flag) {
    }

    protected override void OnInit() {
        _initLeftTime = 0f;
    }

    /// <summary>
    /// Returns the time set through InitLeftTime, or 0 after OnInit, instead of a value derived
    /// from the duration.
    /// </summary>
    public override float LeftTime {
        get { return _initLeftTime; }
    }

    protected override void InitLeftTime(float initLeftTime) {
        _initLeftTime = initLeftTime;
    }

    public override Buff DeepClone() {
        return new FadeToBlackBuff(Id, Duration, DescId, FxId, Flag);
    }

    public override void DeepClone(Buff buff) {
        FadeToBlackBuff target = buff as FadeToBlackBuff;
        target.Init(Id, Duration, DescId, FxId, Flag);
    }

    protected override void OnTick(float delta) {
        //读秒
        if (Global.DEBUG)
        {
            // CeilToInt rounds the time left up, so 2.3 seconds is logged as 3.
            UnityEngine.Debug.Log(string.Format("{0} 死亡倒计时:{1}s time:{2}", TargetCharName, UnityEngine.Mathf.CeilToInt(DurationLeft), Singleton<TimeManager>.Instance.SystemTimeInt));
        }
    }

    protected override void OnEnable() {
    }

    protected override void OnDisable() {
        // The flag is set before the damage, so it is already in effect while OnDOT applies it.
        // The damage equals the target's current Health and is dealt as coming from the caster.
        _target.Actor.SpecialState.IsFobidResetAttribute = true;
        ActorBasicState target = _target.Actor;
        float totalHp = target.Health;
        target.OnDOT(_caster, totalHp);
    }

    public override bool IsOverlapped {
        get { return true; }
    }
}
