/*
 * A buff that rewrites a character's basic and attack attributes from its parent attributes, each
 * scaled by a per-attribute factor and by a multiplier chosen by buff level. In Enable mode the
 * change is applied once, when the buff is enabled. In Times mode it is applied on ticks instead:
 * first an initial delay counts down, then the change is applied again each time about one second
 * of tick time has passed. OnInit sets the multiplier, timers and inherit flag that OnTick,
 * OnEnable and IsForbid later read. IsForbid gates every application, and a Fixed limit marks the
 * actor fixed while the buff is enabled.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class CharAttributeOffsetBuff : Buff
{
    public enum EffectMode
    {
        Enable,
        Times,
    }

    public enum LimitType
    {
        None=0,
        Fixed,
    }

    /// <summary>
    /// Per-level multipliers. OnInit reads entry Level-1 and clamps to the last entry when Level
    /// exceeds the length; with {0.5, 1, 1.5} and Level 5, the multiplier is 1.5.
    /// </summary>
    private float[] _values;
    /// <summary>
    /// Pairs of attribute type and factor. GetAttibuteValue takes the first matching entry.
    /// </summary>
    private AttributeOffset[] _attributes;
    private BuffModifyType _modifyType;
    private float _attributesOffset;

    private LimitType _limit;
    private EffectMode _mode;
    /// <summary>
    /// Seconds to wait before the first application in Times mode. OnInit copies it into _curDelay.
    /// </summary>
    private float _delay;

    /// <summary>
    /// Countdown to the next Times-mode application. At zero or below it triggers an application
    /// and restarts at 1.
    /// </summary>
    private float _curTime;
    private float _curDelay;

    /// <summary>
    /// True when any factor is positive. Such a buff still applies to a target that is fixed.
    /// </summary>
    private bool _isEnableInherit;

    public CharAttributeOffsetBuff()
    {
    }

    public CharAttributeOffsetBuff(int id, float[] duration, int descId, int fxId, int flag, float[] values, AttributeOffset[] attributes, BuffModifyType modifyType, LimitType limit, float delay, EffectMode mode)
        : base(id, duration, descId, fxId, flag)
    {
        _values = values;
        _attributes = attributes;
        _modifyType = modifyType;
        _limit = limit;
        _delay = delay;
        _mode = mode;

        UpdateInterval = 0.1f;

        // Delay is only consumed in Times mode, because OnTick returns early in Enable mode.
        if (_mode == EffectMode.Enable && _delay > 0f && Global.DEBUG)
        {
            Debug.Log(string.Format("CharAttributeOffsetBuff when mode is Enable can't set delay"));
        }
    }

    public EffectMode Mode
    {
        get
        {
            return _mode;
        }
        set
        {
            _mode = value;
        }
    }
    public float Delay
    {
        get
        {
            return _delay;
        }
        set
        {
            _delay = value;
        }
    }
    public LimitType Limit
    {
        get
        {
            return _limit;
        }
        set
        {
            _limit = value;
        }
    }
    public BuffModifyType ChangeType
    {
        get
        {
            return _modifyType;
        }
        set
        {
            _modifyType = value;
        }
    }
    public float[] Values
    {
        get
        {
            return _values;
        }
        set
        {
            _values = value;
        }
    }

    public AttributeOffset[] Attributes
    {
        get
        {
            return _attributes;
        }
        set
        {
            _attributes = value;
        }
    }

    /// <summary>
    /// Re-initialises an existing instance with the same settings the full constructor takes.
    /// DeepClone(Buff) uses it.
    /// </summary>
    public void Init(int id, float[] duration, int descId, int fxId, int flag, float[] values, AttributeOffset[] attributes, BuffModifyType modifyType, LimitType limit,float delay, EffectMode mode)
    {
        Init(id, duration, descId, fxId, flag);

        _values = values;
        _attributes = attributes;
        _modifyType = modifyType;
        _limit = limit;
        _delay = delay;
        _mode = mode;

        UpdateInterval = 0.1f;

        if (Id == 30507 && Global.DEBUG) Debug.LogFormat("{0}  init!", "CharAttributeOffsetBuff");
    }

    public override Buff DeepClone()
    {
        // The clone receives the same array references, so it shares _values and _attributes with
        // this buff.
        return new CharAttributeOffsetBuff(Id, Duration, DescId, FxId, Flag, _values, _attributes, _modifyType, _limit, _delay, _mode);
    }

    public override void DeepClone(Buff buff)
    {
        CharAttributeOffsetBuff temp = buff as CharAttributeOffsetBuff;
        temp.Init(Id, Duration, DescId, FxId, Flag, _values, _attributes, _modifyType, _limit, _delay, _mode);
    }

    protected override void OnInit()
    {
        // ResetToInit ignores the multiplier, so the level lookup and timer setup are skipped.
        if (ChangeType == BuffModifyType.ResetToInit)
        {
            return;
        }

        var level = Level;
        if (level > _values.Length)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("CharAttributeOffsetBuff {0}, No value for level {1}", Id, Level));
            }
            level = _values.Length;
        }

        // The level is treated as 1-based, so Level 1 reads _values[0].
        _attributesOffset = _values[level - 1];
        _isEnableInherit = EnableInherit();
        _curDelay = Delay;
        _curTime = 0f;
    }

    protected override void OnTick(float delta)
    {
        if(Id == 30507 && Global.DEBUG)Debug.LogFormat("{0}  ontick mode -> {1} , isforbid -> {2} delay -> {3}!", "CharAttributeOffsetBuff", Mode, IsForbid(), _curDelay);


        // Enable mode has already applied its change in OnEnable, so ticks do nothing.
        if (Mode == EffectMode.Enable)
        {
            return;
        }
        
        if (IsForbid())
        {
            return;
        }

        // With a delay of 0.25 and ticks of 0.1, the countdown reads 0.15, 0.05 and then -0.05.
        // The first application therefore happens on the third tick.
        if (_curDelay>0f)
        {
            _curDelay -= delta;
        }

        if (_curDelay > 0f)
        {
            return;
        }

        // _curTime starts at 0, so the change is applied on the first tick after the delay ends.
        // After that, with 0.1 ticks, it is applied again roughly every ten ticks.
        if (_curTime <= 0f)
        {
            _curTime = 1f;
            UpdateActorAttributes();
        }

        _curTime -= delta;
    }

    protected override void OnEnable()
    {
        // A forbidden target gets neither the attribute change nor the fixed state.
        if(IsForbid())
        {
            return;
        }

        if (Mode == EffectMode.Enable)
        {
            UpdateActorAttributes();
        }

        if (Limit == LimitType.Fixed)
        {
            _target.Actor.ActorStateProxy.SetFixed(true);
        }
    }

    protected override void OnDisable()
    {
        // Clears the fixed state that OnEnable sets for a Fixed limit.
        if (Limit == LimitType.Fixed)
        {
            _target.Actor.ActorStateProxy.SetFixed(false);
        }
    }

    /// <summary>
    /// Any one of these checks blocks an application: attribute reset forbidden, fixed without a
    /// positive factor, sudden death, or debar.
    /// </summary>
    private bool IsForbid()
    {
        if (_target.Actor.SpecialState.IsFobidResetAttribute)
        {
            return true;
        }

        if (_target.Actor.SpecialState.IsFixed && !_isEnableInherit)
        {
            if (Global.DEBUG)
            {
                Debug.Log(string.Format("{0} isFixed buff:{1} ignore ", TargetCharName, Id));
            }
            return true;
        }

        if(_target.Actor.IsSuddenDie)
        {
            if(Global.DEBUG)
            {
                Debug.Log(string.Format("{0} 已经突然死亡 buff:{1}无效",TargetCharName,Id));
            }
            return true;
        }

        var isDebar = _target.Actor.SpecialState.IsDebar;
        if (isDebar)
        {
            if(Global.DEBUG)
            {
                Debug.Log(string.Format("{0}被灵魂禁锢 无法触发buff:{1}",TargetCharName,Id));
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Each attribute becomes parent value × factor × multiplier, plus the current value when the
    /// type is Add. Example: parent Atk 200, factor 0.1 and multiplier 1.5 give 30; with Add and a
    /// current Atk of 250 the result is 280, otherwise 30. ResetToInit hands the current attributes
    /// to ResetAttributes without changing them here.
    /// </summary>
    private void UpdateActorAttributes()
    {
        ActorBasicAttributes a = _target.Actor.Attributes;
        ActorAttackAttributes b = _target.Attributes;
        if (_modifyType == BuffModifyType.ResetToInit)
        {
            if(Global.DEBUG)
            {
                Debug.Log(string.Format("{0}重置属性 time:{1}",TargetCharName,Singleton<TimeManager>.Instance.SystemTimeInt));
            }
            _target.Actor.ResetAttributes(a, b);
        }
        else
        {
            // The parent attributes are the base the factors scale, so repeated Add applications
            // keep stacking on top of the current values.
            ActorBasicAttributes c = _target.Actor.ParentAttributes;
            ActorAttackAttributes d = _target.ParentAttributes;

            bool isAdd = _modifyType == BuffModifyType.Add;

            float atkPct = GetAttibuteValue(BuffAttributeType.Atk);
            float defencePct = GetAttibuteValue(BuffAttributeType.Def);
            float healthPct = GetAttibuteValue(BuffAttributeType.Hp);
            float staminaPct = GetAttibuteValue(BuffAttributeType.Sta);
            float manaPct = GetAttibuteValue(BuffAttributeType.Mp);
            float critPct = GetAttibuteValue(BuffAttributeType.Crit);

            b.Atk = ActorInitializer.Encrypt(d.Atk * atkPct * _attributesOffset + (isAdd ? b.Atk : 0));
            a.Defence = ActorInitializer.Encrypt(c.Defence * defencePct * _attributesOffset + (isAdd ? a.Defence : 0));
            a.InitialHealth = ActorInitializer.Encrypt((c.InitialHealth * healthPct) * _attributesOffset + (isAdd ? a.InitialHealth : 0));
            a.MaxHealth = ActorInitializer.Encrypt((c.MaxHealth * healthPct) * _attributesOffset + (isAdd ? a.MaxHealth : 0));

            a.MaxMana = ActorInitializer.Encrypt(c.MaxMana * manaPct * _attributesOffset + (isAdd ? a.MaxMana : 0));
            // Crit adds the current value before the whole sum is scaled by 10000 and encrypted.
            var result = (d.AbilityCrit * critPct * _attributesOffset + (isAdd ? b.AbilityCrit : 0)) * 10000;
            b.AbilityCrit = ActorInitializer.Encrypt(result);
            // Stamina is assigned directly, without passing through ActorInitializer.Encrypt.
            a.maxStamina = c.maxStamina * staminaPct * _attributesOffset + (isAdd ? a.maxStamina : 0);
            if(Global.DEBUG)
            {
                Debug.Log(string.Format("{0}属性{7}:攻击:{1},防御:{2},生命(含上限):{3},耐力:{4},灵力:{5},暴击率:{6}附加系数:{8},time:{9}",TargetCharName,atkPct,defencePct,healthPct,staminaPct,manaPct,critPct,ChangeType,_attributesOffset,Singleton<TimeManager>.Instance.SystemTimeInt));
            }
            // Writes the modified a and b back to the actor.
            _target.Actor.ResetAttributes(a, b);
        }
        if(Global.DEBUG)
        {
            Debug.Log(string.Format("{0}当前属性;攻击:{1},防御:{2},生命:{3}/{4} ,耐力:{5},灵力:{6},暴击率:{7} time:{8}", TargetCharName, b.Atk, a.Defence, a.InitialHealth, a.MaxHealth, a.maxStamina, a.MaxMana, b.AbilityCrit,Singleton<TimeManager>.Instance.SystemTimeInt));
        }
    }

    /// <summary>
    /// A type with no entry yields 0. That sets the attribute to 0, or leaves it unchanged under
    /// Add.
    /// </summary>
    private float GetAttibuteValue(BuffAttributeType typ)
    {
        for (int i = 0; i < _attributes.Length; i ++ )
        {
            var at = _attributes[i];
            if (at.type == typ)
            {
                return at.value;
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find attributes:{0}", typ));
        }

        return 0f;
    }

    private bool EnableInherit()
    {
        for (var i = 0; i < _attributes.Length; i ++)
        {
            AttributeOffset offset = _attributes[i];
            // Zero and negative factors do not count as inheriting.
            if (offset.value > 0)
            {
                return true;
            }
        }
        return false;
    }

    public override bool IsOverlapped
    {
        // Returns true in every case.
        get { return true; }
    }
}
