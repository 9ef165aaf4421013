/// <summary>
/// 属性变化(可叠加)：目标的攻击/防御/暴击率增加 value(Relative 为按基础值的比例)，负数为减少
/// </summary>
public class AttributeChangeBuffEx : Buff {

    public enum Type {
        Atk,
        Def,
        Crit,
    }

    /// <summary>
    /// Per-level BuffValue entries; the applied amount also scales with OverlapCount.
    /// </summary>
    BuffValue[] _values;

    Type _attribute;

    /// <summary>
    /// Relative multiplies the amount by the target's base stat; any other change type adds it as
    /// is.
    /// </summary>
    ValueChangeType _changeType;

    /// <summary>
    /// The exact amount currently added, so OnDisable removes only what this buff applied.
    /// </summary>
    float _curValue;

    public AttributeChangeBuffEx() {
    }

    public AttributeChangeBuffEx( int id, float[] duration, int descId, int fxId, int flag, BuffValue[] values, Type attribute, ValueChangeType changeType )
        : base(id, duration, descId, fxId, flag) {
        _values = values;
        _attribute = attribute;
        _changeType = changeType;
    }

    public void Init( int id, float[] duration, int descId, int fxId, int flag, BuffValue[] values, Type attribute, ValueChangeType changeType ) {
        Init(id, duration, descId, fxId, flag);
        _values = values;
        _attribute = attribute;
        _changeType = changeType;
    }

    public BuffValue[] Values {
        get { return _values; }
        set { _values = value; }
    }

    public Type Attribute {
        get { return _attribute; }
        set { _attribute = value; }
    }

    public ValueChangeType ChangeType {
        get { return _changeType; }
        set { _changeType = value; }
    }

    public override Buff DeepClone() {
        // The clone shares the _values array with this template.
        return new AttributeChangeBuffEx(Id, Duration, DescId, FxId, Flag, _values, _attribute, _changeType);
    }

    public override void DeepClone( Buff buff ) {
        // The passed buff must be an AttributeChangeBuffEx for Init to be reachable.
        AttributeChangeBuffEx target = buff as AttributeChangeBuffEx;
        target.Init(Id, Duration, DescId, FxId, Flag, _values, _attribute, _changeType);
    }

    protected override void OnReset() {
        // Reset has already raised OverlapCount, so re-applying replaces the old amount; e.g. 0.05
        // per stack with base attack 200 goes from 20 at 2 stacks to 30 at 3.
        OnDisable();
        OnEnable();
    }

    protected override void OnEnable() {
        float value = GetLevelValue(_values).GetValue(OverlapCount);
        bool isRelative = _changeType == ValueChangeType.Relative;
        switch (_attribute) {
            case Type.Atk:
                _curValue = isRelative ? value * _target.BaseAtk : value;
                _target.AdditionalAtk += _curValue;
                break;
            case Type.Def:
                _curValue = isRelative ? value * _target.Actor.BaseDefence : value;
                _target.Actor.AdditionalDefence += _curValue;
                break;
            case Type.Crit:
                // Crit follows the same rule: Relative scales by the base crit, otherwise the raw
                // amount is added.
                _curValue = isRelative ? value * _target.BaseCrit : value;
                _target.AdditionalAbilityCrit += _curValue;
                break;
        }
    }

    protected override void OnDisable() {
        switch (_attribute) {
            case Type.Atk:
                _target.AdditionalAtk -= _curValue;
                break;
            case Type.Def:
                _target.Actor.AdditionalDefence -= _curValue;
                break;
            case Type.Crit:
                _target.AdditionalAbilityCrit -= _curValue;
                break;
        }
        // Zeroed, so a repeated OnDisable changes nothing.
        _curValue = 0f;
    }
}
