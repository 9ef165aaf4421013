/// <summary>
/// 属性变化：目标的攻击/防御增加 value(Pct 为按基础值的比例)，负数为减少
/// </summary>
public class AttributeChangeBuff : Buff {

    public enum AttributeType {
        Atk,
        AtkPct,
        Def,
        DefPct,
    }

    /// <summary>
    /// Per-level amounts read through GetLevelValue; for the Pct kinds it is a fraction of the base
    /// stat, e.g. 0.1 with base attack 200 adds 20.
    /// </summary>
    float[] _value;

    AttributeType _attribute;

    /// <summary>
    /// The exact amount last added, so OnDisable subtracts what was applied even if the base stat
    /// or level has changed since.
    /// </summary>
    float _curValue;

    public AttributeChangeBuff() {
    }

    public AttributeChangeBuff( int id, float[] duration, int descId, int fxId, int flag, float[] value, AttributeType attribute ) : base(id, duration, descId, fxId, flag) {
        _value = value;
        _attribute = attribute;
    }

    public void Init( int id, float[] duration, int descId, int fxId, int flag, float[] value, AttributeType attribute ) {
        Init(id, duration, descId, fxId, flag);
        _value = value;
        _attribute = attribute;
    }

    public float[] Value {
        get { return _value; }
        set { _value = value; }
    }

    public AttributeType Attribute {
        get { return _attribute; }
        set { _attribute = value; }
    }

    public override Buff DeepClone() {
        // The clone shares this template's _value array; its durations come from the Duration
        // getter.
        return new AttributeChangeBuff(Id, Duration, DescId, FxId, Flag, _value, _attribute);
    }

    public override void DeepClone( Buff buff ) {
        // The passed buff must be an AttributeChangeBuff for Init to be reachable.
        AttributeChangeBuff target = buff as AttributeChangeBuff;
        target.Init(Id, Duration, DescId, FxId, Flag, _value, _attribute);
    }

    protected override void OnReset() {
        // The old amount is taken off before the amount for the new level goes on, so a refresh
        // replaces the bonus instead of stacking it.
        OnDisable();
        OnEnable();
    }

    protected override void OnEnable() {
        float value = GetLevelValue(_value);
        switch (_attribute) {
            case AttributeType.Atk:
                _curValue = value;
                _target.AdditionalAtk += _curValue;
                break;
            case AttributeType.AtkPct:
                _curValue = value * _target.BaseAtk;
                _target.AdditionalAtk += _curValue;
                break;
            case AttributeType.Def:
                _curValue = value;
                _target.Actor.AdditionalDefence += _curValue;
                break;
            case AttributeType.DefPct:
                // Defence uses the actor's base and additional defence, while attack uses fields
                // on the attack state itself.
                _curValue = value * _target.Actor.BaseDefence;
                _target.Actor.AdditionalDefence += _curValue;
                break;
        }
    }

    protected override void OnDisable() {
        switch (_attribute) {
            case AttributeType.Atk:
            case AttributeType.AtkPct:
                _target.AdditionalAtk -= _curValue;
                break;
            case AttributeType.Def:
            case AttributeType.DefPct:
                _target.Actor.AdditionalDefence -= _curValue;
                break;
        }
        // Zeroed, so a second OnDisable subtracts nothing.
        _curValue = 0f;
    }
}
