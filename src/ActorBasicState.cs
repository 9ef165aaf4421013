/*
 * Holds one actor's combat state on a Unity object and announces each change through the events
 * below. That state covers health plus a separate static HP pool, mana, stamina, tenacity,
 * floating value, invincibility, defence, death, and base and hurt states. Init resets it from the
 * attributes copy and schedules Tick every 0.05 s of unscaled time to regenerate stamina, count
 * down invincibility and spot zero health. OnHurt, OnHurtByKnife and OnDOT compute an injury,
 * charge stamina while defending, wear down tenacity and finish in ModifyHealth or the static
 * pool, with world-boss scenes taking separate paths. OnAnimatorMove clears per-animator-state
 * properties whenever the animator changes state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(ActorAttachPoint))]
public class ActorBasicState : ActorState
{
    #region Const
    /// <summary>
    /// Sentinel for _syncToIdleDelay meaning no return-to-idle is pending; any other value makes
    /// OnAnimatorMove run the idle-sync countdown.
    /// </summary>
    public const int INVALID_SYNC_TO_IDLE_DELAY = -100;
    #endregion

    #region Events
    /// <summary>
    /// Health events carry the signed change, negative for damage, plus the kind of hit; listeners
    /// run synchronously inside the setter or damage method that caused the change.
    /// </summary>
    public event Callback<float, HpChangeMiscType> OnHealthChangedEvent;
    public event Callback<float, HpChangeMiscType> OnWorldBossHealthChangedEvent;
    public event Callback<float> OnRestrainEvent;
    public event Callback<float> OnManaChangedEvent;
    public event Callback<float> OnWorldBossHurtHealthChangedEvent;
    public event Callback<float> OnStaminaChangedEvent;
    public event Callback<ActorBasicState> OnDyingEvent;
    public event Callback<ActorBasicState> OnDeadEvent;
    public event Callback<bool> OnInvincibleEvent;
    public event Callback<bool> OnDefenceBrokenEvent;
    public event Callback<float> OnRunEvent;
    public event Callback<MoveDirection> OnDashEvent;
    public event Callback<DashFailedType> OnDashFailedEvent;
    public event Callback OnStandUpEvent;
    public event Callback<ActorBaseState> OnBaseStateChangedEvent;
    public event Callback<ActorOnHurtState> OnHurtStateChangedEvent;
    public event Callback<int> OnAnimatorStateChangedEvent;
    public event Callback OnBaseSpeedChangedEvent;
    public event Callback<bool> OnAnimationAtomicChangedEvent;
    public event Callback<Camp,FormType,int,bool> OnTriggerBuffEvent;
    public event Callback OnResetAttibuteEvent;
    public event Callback<ActorAttackState,Camp,int,float> OnTriggerLingLuoBuffEvent;

    #endregion

    #region Properties, Fields
    /// <summary>
    /// Crit multiplier used by OnHurt, where the attacker's CritDamagePct is added on top;
    /// OnHurtByKnife uses a fixed 2 instead.
    /// </summary>
    public const float CRIT_DAMAGE_FACTOR = 2.0f;
    /// <summary>
    /// Period in seconds of the unscaled repeating timer that drives Tick.
    /// </summary>
    private const float TICK_INTERVAL = 0.05f;

    public static readonly string[] STATE_NAME = new string[]
    {
        string.Empty,
        "Idle",
        "Stun",
        "Defend",
        "Dash",
        "Run",
        "Attack",
        "Skill Attack",
        "Handle Hurt"
    };

    public enum HpChangeMiscType
    {
        Default,//普通
        CritHurt,//暴击
        SoulPressHurt,//灵压伤
        SkeletonHurt,//神魇标记伤害
        KnifeHurt,//飞刀
    }


    private float _baseSpeed = 1.0f;//基础速度，被减速buff影响
    /// <summary>
    /// Counts OnAnimatorMove calls still to skip after ForceSyncAnimatorToIdleState; holds
    /// INVALID_SYNC_TO_IDLE_DELAY when no sync is pending.
    /// </summary>
    private int _syncToIdleDelay = INVALID_SYNC_TO_IDLE_DELAY;
    private ActorOnHurtState _onHurtState = ActorOnHurtState.Stand;
    /// <summary>
    /// Every SpriteRenderer under this object, gathered once in Awake; OnDisable resets their
    /// colours to white.
    /// </summary>
    private List<SpriteRenderer> _rendererList = new List<SpriteRenderer>();
    private ActorBaseState _curState = ActorBaseState.Idle;
    /// <summary>
    /// Holds the state CurState had before its last real change, reported through PreState.
    /// </summary>
    private ActorBaseState _preState = ActorBaseState.Idle;

    #region BehaviorProperties
    public FormType FormType
    {
        get { return _formType; }
    }

    public ActorSpecialState SpecialState
    {
        get { return _specialState; }
    }

    /// <summary>
    /// Created on first access and kept; Init re-initialises it only if it already exists.
    /// </summary>
    public ActorStateProxy ActorStateProxy
    {
        get
        {
            if (_actorStateProxy == null)
            {
                _actorStateProxy = new ActorStateProxy(this);
            }
            return _actorStateProxy;
        }
    }
    #endregion

    #region ConfigProperties
    public int Id
    {
        get
        {
            return _attributes.id;
        }
    }

    public int Stage
    {
        get
        {
            return _attributes.stage;
        }
    }

    public int GrowthLevel
    {
        get
        {
            return _attributes.growthLevel;
        }
    }

    public int PrefabId
    {
        get
        {
            return _attributes.prefabId;
        }
    }
    #endregion

    #region Components Properties
    public Transform CachedTransform
    {
        get { return _cachedTransform; }
    }
    public Animator Animator
    {
        get { return _animator; }
    }

    public override ActorOrienter Orienter
    {
        get { return _orienter; }
    }

    public List<SpriteRenderer> RendererList
    {
        get { return _rendererList; }
    }

    public ActorInitializer Initializer
    {
        get { return _initializer; }
    }

    public ActorAttackState Attack
    {
        get { return _attack; }
    }

    public ActorAIState AIState
    {
        get { return _aiState; }
    }

    public ActorController Controller
    {
        get { return _controller; }
    }

	public override ActorAttachPoint AttachPoint
	{
		get { return _attachPoint; }
	}
    #endregion

    #region Appearance
    public ActorAppearanceType AppearanceType { get { return _appearanceType; } set { _appearanceType = value; } }
    public float AssemblyPoint { get { return _assemblyPoint; } set { _assemblyPoint = value; } }
    #endregion

    #region MiscType
    public ActorMiscType MiscType
    {
        get { return _miscType; }
    }
    #endregion
    #endregion

    #region MonoBehaviours
    /// <summary>
    /// Caches components once. In debug builds a missing component is logged unless the object's
    /// name contains "Test". The base FSM is looked up by the name "CharacterBaseFSM", and
    /// ActorController is fetched without any warning.
    /// </summary>
    void Awake()
    {
        _cachedTransform = transform;

        _animator = GetComponent<Animator>();
        GetComponentsInChildren(_rendererList);
        _orienter = GetComponent<ActorOrienter>();
        _initializer = GetComponent<ActorInitializer>();
        _attack = GetComponent<ActorAttackState>();
        var isTestActor = this.gameObject.name.Contains("Test");
        if (_attack == null && Global.DEBUG && !this.gameObject.name.Contains("Test"))
        {
            Debug.LogWarning(string.Format("{0}: Attack not bind!", gameObject.name));
        }
        _attackHandler = GetComponent<AttackHandler>();
        if (_attackHandler == null && Global.DEBUG && !this.gameObject.name.Contains("Test"))
        {
            Debug.LogWarning(string.Format("{0}: Attack handler not bind!", gameObject.name));
        }
        _aiState = GetComponent<ActorAIState>();
        if (_aiState == null && Global.DEBUG && !this.gameObject.name.Contains("Test"))
        {
            Debug.LogWarning(string.Format("{0}: Actor ai state not bind!", gameObject.name));
        }
        _baseFsm = ActionUtils.GetGameObjectFsm(gameObject, "CharacterBaseFSM");
        if (_baseFsm == null && Global.DEBUG && !this.gameObject.name.Contains("Test"))
        {
            Debug.LogWarning(string.Format("{0}: Actor base fsm not bind!", gameObject.name));
        }
        _specialState = GetComponent<ActorSpecialState>();
        if (_specialState == null && Global.DEBUG && !this.gameObject.name.Contains("Test"))
        {
            Debug.LogWarning(string.Format("{0}: Actor special state not bind!", gameObject.name));
        }
        _attachPoint = GetComponent<ActorAttachPoint>();
        if (_attachPoint == null && Global.DEBUG && !this.gameObject.name.Contains("Test"))
        {
            Debug.LogWarning(string.Format("{0}: Actor attach point not bind!", gameObject.name));
        }
        _controller = GetComponent<ActorController>();
        _attackEffect = GetComponent<ActorAttackEffect>();
        if (_attackEffect == null && Global.DEBUG && !this.gameObject.name.Contains("Test"))
        {
            Debug.LogWarning(string.Format("{0}: Actor attack effect not bind!", gameObject.name));
        }
        _effectLite = GetComponent<ActorEffectLite>();
        if (_effectLite == null && Global.DEBUG && !isTestActor)
        {
            Debug.LogWarning(string.Format("{0}: ActorEffectLite not bind!", gameObject.name));
        }
    }

    /// <summary>
    /// Restores every renderer to white, cancels the Tick timer and clears the initialised flag so
    /// the next Init call runs in full; Unity calls Start only once, so re-enabling the object does
    /// not re-run Init by itself.
    /// </summary>
    void OnDisable()
    {
        for (int i = 0; i < _rendererList.Count; ++i)
        {
            _rendererList[i].color = Color.white;
        }
        if (_tickEvent != null)
        {
            _tickEvent.Cancel();
            _tickEvent = null;
        }
        _initialized = false;
    }
    #endregion

    #region Renderer
    /// <summary>
    /// Adding forces the renderer opaque and registers it once; removing unregisters it.
    /// UpdateRenderAlpha fades only registered renderers when animator invincibility toggles.
    /// </summary>
    public override void UpdateRenderer(SpriteRenderer render, bool isAdd)
    {
        if (isAdd)
        {
            var color = render.color;
            color.a = 1.0f;
            render.color = color;
        }
        if (isAdd && !_attachRendererList.Contains(render))
        {
            _attachRendererList.Add(render);
        }
        else if (!isAdd && _attachRendererList.Contains(render))
        {
            _attachRendererList.Remove(render);
        }
    }

    /// <summary>
    /// Changes only the alpha channel, keeping each renderer's RGB.
    /// </summary>
    void UpdateRenderAlpha(float alpha)
    {
        Color c;
        for (int i = 0; i < _attachRendererList.Count; i++)
        {
            var r = _attachRendererList[i];
            c = r.color;
            c.a = alpha;
            r.color = c;
        }
    }
    #endregion

    /// <summary>
    /// Initialises with defaults only when nothing called Init before the first frame; a missing
    /// attribute set is replaced by a fresh one so Init has something to read.
    /// </summary>
    void Start()
    {
        if (!_initialized)
        {
            if (_attributes == null)
            {
                _attributes = new ActorBasicAttributes();
            }
            Init(ActorMiscType.None, FormType.Entity, ActorSceneType.None);
        }
    }

    /// <summary>
    /// Clearing _initialized first lets Init run again. The basic attributes are copied before Init
    /// because Init reads the health, mana and stamina maxima from them. The reset event fires
    /// last, after the attack attributes are in place too.
    /// </summary>
    public void ResetAttributes(ActorBasicAttributes basic, ActorAttackAttributes attack)
    {
        _initialized = false;
        SetAttributes(basic);
        Init(_miscType, _formType);
        _attack.ResetAttributes(attack);
        if (OnResetAttibuteEvent != null)
        {
            OnResetAttibuteEvent();
        }
    }

    #region Init
    /// <summary>
    /// A second call while initialised only logs and returns; callers must clear _initialized
    /// first, as ResetAttributes and OnDisable do.
    /// </summary>
    public void Init(ActorMiscType miscType, FormType formType = FormType.Entity, ActorSceneType sceneType = ActorSceneType.None)
    {
        if (_initialized)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Actor {0} is already initialized!", Id));
            }
            return;
        }
        // The scene type is stored before ModifyHealth below so a world-boss actor takes the
        // world-boss health path even during initialisation.
        _miscType = miscType;
        _formType = formType;
        _sceneType = sceneType;
        _preState = ActorBaseState.Idle;
        _curState = ActorBaseState.Idle;
        _onHurtState = ActorOnHurtState.Stand;
        InvincibleTime = 0.0f;
        _isDefending = false;
        _isDefenceBroken = false;
        _isSuperArmor = false;
        _isUnbeatable = 0;
        _isForceFallDwon = false;
        // Pools are zeroed first so the setters below register a change from zero and raise their
        // events with the full starting amounts.
        _health = 0;
        _mana = 0;
        _stamina = 0;
        _tenacity = 0;
        _additionalTenacity = 0;
        _maxAdditionalTenacity = 0;
        _floatingValue = 0;
        _staticHp = 0;
        _maxStaticHp = 0;
        _additionalAttributes.Clear();
        // Static HP is loaded only after this call, so the starting health passes straight through
        // to health; ModifyHealth also raises OnHealthChangedEvent and stores the negated gain in
        // _lastInjury.
        ModifyHealth(_attributes.InitialHealth);
        _staticHp = _attributes.staticHp;
        _maxStaticHp = _attributes.maxStaticHp;
        Mana = _attributes.MaxMana;
        Stamina = _attributes.maxStamina;
        Tenacity = _attributes.maxTenacity;
        FloatingValue = _attributes.maxFloatingValue;
        // The dash cost depends on MaxStamina and the cost ratios, so it is recomputed once the
        // attributes are set.
        UpdateDashStaminaCost();
        // Zeroing the field first guarantees the BaseSpeed setter sees a change and raises
        // OnBaseSpeedChangedEvent.
        _baseSpeed = 0.0f;
        BaseSpeed = 1.0f;
        _isTimeStopEnabled = false;
        _isDying = false;
        _isAlive = true;
        _syncToIdleDelay = INVALID_SYNC_TO_IDLE_DELAY;
        _spReduceTime = 0.0f;
        // Starts the tick clock now so the first Tick measures only the time since initialisation.
        _lastTickTime = TimeManager.Instance.FixedTime;
        if (_tickEvent != null)
        {
            _tickEvent.Cancel();
        }
        // Any previous timer is cancelled before a new one is scheduled, so only one Tick series
        // runs per actor.
        _tickEvent = TimerEventMgr.Instance.Add(0.0f, Tick, 0, TICK_INTERVAL, TimeType.Unscaled);
        // Records the current animator state so the first OnAnimatorMove does not treat it as a
        // change and clear attack properties.
        _curAnimatorStateNameHash = _animator.GetCurrentAnimatorStateInfo(0).nameHash;
        if (_actorStateProxy != null)
        {
            _actorStateProxy.Init();
        }
        _initialized = true;
    }

    /// <summary>
    /// Elapsed time is the measured FixedTime gap rather than the nominal interval, so a late tick
    /// regenerates and counts down by the real gap. Example: with SpRecoverSpeedPct 0.2, maxStamina
    /// 100 and 0.05 s since the last tick, Stamina rises by 0.05 × 0.2 × 100 = 1.
    /// </summary>
    private void Tick()
    {
        // Zero health starts dying once; IsAlive reads false while dying, so later ticks skip
        // this.
        if ((float)_health == 0.0f && IsAlive)
        {
            IsDying = true;
        }

        float now = TimeManager.Instance.FixedTime;
        float interalTime = now - _lastTickTime;
        // Invincibility does not count down while the global actor time stop is on.
        if (_isInvincible && !LevelManager.Instance.ActorTimeStop)
        {
            InvincibleTime -= interalTime;
        }
        // Stamina regenerates only while not defending and at least spRecoverInterval seconds
        // after the last stamina loss, which the Stamina setter stamps.
        if (!_isDefending && now - _spReduceTime >= _attributes.spRecoverInterval)
        {
            Stamina += interalTime * SpRecoverSpeedPct * _attributes.maxStamina;
        }
        _lastTickTime = now;
    }

    private float _lastTickTime;
    private TimerEvent _tickEvent;
    #endregion
    #region BasicAttributes 基础属性 id stage等
    private ActorBasicAttributes _attributes;
    private ActorBasicAttributes _parentAttributes;

    public ActorBasicAttributes Attributes
    {
        get { return _attributes; }
    }

    public ActorBasicAttributes ParentAttributes
    {
        get { return _parentAttributes; }
    }

    /// <summary>
    /// Copies field by field into an instance this actor owns, creating it on first use. staticHp,
    /// maxStaticHp, restrainInjuredRatio, skeletonStage and critResistance are not copied.
    /// </summary>
    public void SetParentAttributes(ActorBasicAttributes attributes)
    {
        if (_parentAttributes == null)
        {
            _parentAttributes = new ActorBasicAttributes();
        }
        _parentAttributes.id = attributes.id;
        _parentAttributes.stage = attributes.stage;
        _parentAttributes.growthLevel = attributes.growthLevel;
        _parentAttributes.prefabId = attributes.prefabId;
        _parentAttributes.InitialHealth = attributes.InitialHealthBeforeDecrypt;
        _parentAttributes.MaxHealth = attributes.MaxHealthBeforeDecrypt;
        _parentAttributes.MaxMana = attributes.MaxManaBeforeDecrypt;
        _parentAttributes.maxStamina = attributes.maxStamina;
        _parentAttributes.Defence = attributes.DefenceBeforeDecrypt;
        _parentAttributes.maxTenacity = attributes.maxTenacity;
        _parentAttributes.maxFloatingValue = attributes.maxFloatingValue;
        _parentAttributes.mpRecoverSpeed = attributes.mpRecoverSpeed;
        _parentAttributes.mpHurtRecover = attributes.mpHurtRecover;
        _parentAttributes.mpHitRecover = attributes.mpHitRecover;
        _parentAttributes.mpCostRatio = attributes.mpCostRatio;
        _parentAttributes.spRecoverSpeedPct = attributes.spRecoverSpeedPct;
        _parentAttributes.spRecoverInterval = attributes.spRecoverInterval;
        _parentAttributes.spDashCostPct = attributes.spDashCostPct;
        _parentAttributes.spDefenceCostPct = attributes.spDefenceCostPct;
        _parentAttributes.spCostRatio = attributes.spCostRatio;
        _parentAttributes.finalMitigationPct = attributes.finalMitigationPct;
        _parentAttributes.soulPressStage = attributes.soulPressStage;
    }

    /// <summary>
    /// A null argument leaves the current attributes unchanged. Values are copied into this actor's
    /// own instance, so later edits to the argument do not reach it; critResistance is not copied.
    /// </summary>
    public void SetAttributes(ActorBasicAttributes attributes)
    {
        if (attributes == null)
        {
            return;
        }
        if (_attributes == null)
        {
            _attributes = new ActorBasicAttributes();
        }
        _attributes.id = attributes.id;
        _attributes.stage = attributes.stage;
        _attributes.growthLevel = attributes.growthLevel;
        _attributes.prefabId = attributes.prefabId;
        _attributes.InitialHealth = attributes.InitialHealthBeforeDecrypt;
        _attributes.MaxHealth = attributes.MaxHealthBeforeDecrypt;
        _attributes.MaxMana = attributes.MaxManaBeforeDecrypt;
        _attributes.maxStamina = attributes.maxStamina;
        _attributes.Defence = attributes.DefenceBeforeDecrypt;
        _attributes.staticHp = attributes.staticHp;
        _attributes.maxStaticHp = attributes.maxStaticHp;
        _attributes.maxTenacity = attributes.maxTenacity;
        _attributes.maxFloatingValue = attributes.maxFloatingValue;
        _attributes.mpRecoverSpeed = attributes.mpRecoverSpeed;
        _attributes.mpHurtRecover = attributes.mpHurtRecover;
        _attributes.mpHitRecover = attributes.mpHitRecover;
        _attributes.mpCostRatio = attributes.mpCostRatio;
        _attributes.spRecoverSpeedPct = attributes.spRecoverSpeedPct;
        _attributes.spRecoverInterval = attributes.spRecoverInterval;
        _attributes.spDashCostPct = attributes.spDashCostPct;
        _attributes.spDefenceCostPct = attributes.spDefenceCostPct;
        _attributes.spCostRatio = attributes.spCostRatio;
        _attributes.finalMitigationPct = attributes.finalMitigationPct;
        _attributes.restrainInjuredRatio = attributes.restrainInjuredRatio;
        _attributes.soulPressStage = attributes.soulPressStage;
        _attributes.skeletonStage = attributes.skeletonStage;
    }

    public float MaxHealth
    {
        get { return _attributes.MaxHealth; }
    }

    public float MaxMana
    {
        get { return _attributes.MaxMana; }
    }

    public float MaxStamina
    {
        get { return _attributes.maxStamina; }
    }

    public float MaxTenacity
    {
        get { return _attributes.maxTenacity; }
    }

    public float MaxFloatingValue
    {
        get { return _attributes.maxFloatingValue; }
    }

    /// <summary>
    /// Total defence is the configured base plus whatever buffs have written to AdditionalDefence.
    /// </summary>
    public float Defence
    {
        get { return _attributes.Defence + _additionalAttributes.defence; }
    }

    public float BaseDefence
    { 
        get { return _attributes.Defence; }
    }

    public float AdditionalDefence
    {
        get { return _additionalAttributes.defence; }
        set { _additionalAttributes.defence = value; }
    }

    /// <summary>
    /// Summed mitigation. OnHurt and OnHurtByKnife subtract it from 1 and floor the result at the
    /// configured minimum damage factor.
    /// </summary>
    public float FinalMitigationPct
    {
        get { return _attributes.finalMitigationPct + _additionalAttributes.finalMitigationPct; }
    }
    public float AddFinalMitigationAttackHurtPct
    {
        get { return _additionalAttributes.finalMitigationAttackHurtPct; }
        set { _additionalAttributes.finalMitigationAttackHurtPct = value; }
    }

    public float AddFinalMitigationDotHurtPct
    {
        get { return _additionalAttributes.finalMitigationDotHurtPct; }
        set { _additionalAttributes.finalMitigationDotHurtPct = value; }
    }
    public float AddFinalMitigationSoulPressHurtPct
    {
        get { return _additionalAttributes.finalMitigationSoulPressHurtPct; }
        set { _additionalAttributes.finalMitigationSoulPressHurtPct = value; }
    }

    /// <summary>
    /// Turns an additional reduction into a damage multiplier clamped to 0..1, replacing 0 with the
    /// configured minimum so a full reduction still leaves that factor. Example: reduction 0.3
    /// gives 0.7; reduction 1.2 clamps to 0 and returns minDamageFactor.
    /// </summary>
    public float FinalMitigationAttackHurtPct
    {
        get
        {
            var value = Mathf.Clamp01(1.0f - _additionalAttributes.finalMitigationAttackHurtPct);
            if (value == 0.0f) {
                return BattleConfigManager.Instance.minDamageFactor;
            }
            return value;
        }
    }

    /// <summary>
    /// Same rule as FinalMitigationAttackHurtPct, applied to the damage-over-time reduction.
    /// </summary>
    public float FinalMitigationDotHurtPct
    {
        get
        {

            var value = Mathf.Clamp01(1.0f - _additionalAttributes.finalMitigationDotHurtPct);
            if (value == 0.0f) {
                return BattleConfigManager.Instance.minDamageFactor;
            }
            return value;
        }
    }
    /// <summary>
    /// Same rule again, applied to the soul-press reduction.
    /// </summary>
    public float FinalMitigationSoulPressHurtPct
    {
        get
        {
            var value = Mathf.Clamp01(1.0f - _additionalAttributes.finalMitigationSoulPressHurtPct);
            if (value == 0.0f)
            {
                return BattleConfigManager.Instance.minDamageFactor;
            }
            return value;
        }
    }
    /// <summary>
    /// Extra damage fraction taken when the attacker restrains this actor; OnHurt multiplies the
    /// injury by 1 plus this value.
    /// </summary>
    public float RestrainInjuredRatio
    {
        get { return _attributes.restrainInjuredRatio; }
    }
    public float AdditionalFinalMitigationPct
    {
        get { return _additionalAttributes.finalMitigationPct; }
        set { _additionalAttributes.finalMitigationPct = value; }
    }

    /// <summary>
    /// Writes straight into this actor's attribute copy; neither SetAttributes nor Init touches it,
    /// so the value persists across both.
    /// </summary>
    public float CritResistance
    {
        get { return _attributes.critResistance; }
        set { _attributes.critResistance = value; }
    }

    /// <summary>
    /// Combined properties from here on are the base attribute plus the buff part held in the
    /// matching Additional* property.
    /// </summary>
    public float MpRecoverSpeed
    {
        get { return _attributes.mpRecoverSpeed + _additionalAttributes.mpRecoverSpeed; }
    }

    public float AdditionalMpRecoverSpeed
    {
        get { return _additionalAttributes.mpRecoverSpeed; }
        set { _additionalAttributes.mpRecoverSpeed = value; }
    }

    public float MpHurtRecover
    {
        get { return _attributes.mpHurtRecover; }
    }

    public float MpHitRecover
    {
        get { return _attributes.mpHitRecover; }
    }

    public float MpCostRatio
    {
        get { return _attributes.mpCostRatio + _additionalAttributes.mpCostRatio; }
    }

    public float AdditionalMpCostRatio
    {
        get { return _additionalAttributes.mpCostRatio; }
        set { _additionalAttributes.mpCostRatio = value; }
    }
    public float SpCostRatio
    {
        get { return _attributes.spCostRatio + _additionalAttributes.spCostRatio; }
    }

    public float AdditionalSpCostRatio
    {
        get { return _additionalAttributes.spCostRatio; }
        // Changing the ratio immediately recomputes the dash cost, which depends on SpCostRatio
        // through SpDashCostPct.
        set { _additionalAttributes.spCostRatio = value; UpdateDashStaminaCost(); }
    }

    public float SpRecoverSpeedPct
    {
        get { return _attributes.spRecoverSpeedPct + _additionalAttributes.spRecoverSpeedPct; }
    }

    public float AdditionalSpRecoverSpeedPct
    {
        get { return _additionalAttributes.spRecoverSpeedPct; }
        set { _additionalAttributes.spRecoverSpeedPct = value; }
    }

    /// <summary>
    /// Defence cost scaled by the combined stamina cost ratio; OnHurt multiplies it by the injury
    /// and the block's spDamageFactor to get the stamina spent blocking.
    /// </summary>
    public float SpDefenceCostPct
    {
        get { return _attributes.spDefenceCostPct * SpCostRatio; }
    }

    public float SpDashCostPct
    {
        get { return _attributes.spDashCostPct * SpCostRatio; }
    }

    /// <summary>
    /// The cost is a fraction of maximum stamina, never below 1. Example: MaxStamina 100,
    /// spDashCostPct 0.2 and SpCostRatio 1.5 give 100 × 0.3 = 30; with MaxStamina 0 the cost is
    /// still 1.
    /// </summary>
    private void UpdateDashStaminaCost()
    {
        _dashStaminaCost = Mathf.Max(1, MaxStamina * SpDashCostPct);
    }
    public float HpRecoverEnhancement
    {
        get { return _additionalAttributes.hpRecoverEnhancement; }
        set { _additionalAttributes.hpRecoverEnhancement = value; }
    }
    /// <summary>
    /// Floors the enhancement at -1, so anything lower is reported as -1.
    /// </summary>
    public float FinalHpRecoverEnhancement
    {
        get
        {
        
            return Mathf.Max(_additionalAttributes.hpRecoverEnhancement, -1.0f);
        }
    }

    #endregion

    #region Health 血量&护甲 相关
    public float Health
    {
        get { return _health; }
    }

    public float StaticHp
    {
        get { return _staticHp; }
    }

    public float MaxStaticHp
    {
        get { return _maxStaticHp; }
    }

    /// <summary>
    /// Overwrites health directly, skipping clamping and static HP, and reports the difference only
    /// through OnWorldBossHealthChangedEvent; an unchanged value raises nothing. Example: going
    /// from 500 to 420 reports -80.
    /// </summary>
    public void WorldBossSetHp(float newHp)
    {
        if (newHp == (float)_health)
        {
            return;
        }
        var oldHp = _health;
        _health = newHp;
        var delta = (float)_health - (float)oldHp;
        if (OnWorldBossHealthChangedEvent != null)
        {
            OnWorldBossHealthChangedEvent(delta, HpChangeMiscType.Default);
        }
    }

    /// <summary>
    /// Static HP soaks damage before real health, and only negative deltas with static HP left are
    /// affected. The return value matters only when the pool ends empty, when it is the overflow
    /// that reaches health. Example: with a pool of 50, a delta of -30 leaves 20 and ModifyHealth
    /// ignores the return; a delta of -80 empties the pool and returns -30.
    /// </summary>
    private float UpdateStaticHp(float delta, bool isCritHurt = false)
    {
        float resultDelta = delta;
        if (delta < 0 && _staticHp > 0)
        {
            float diffValue = _staticHp + delta;
            _staticHp = diffValue > 0 ? diffValue : 0;
            resultDelta = diffValue;
        }
        return resultDelta;
    }

    /// <summary>
    /// World-boss path that does not reduce health here. A positive delta is stored as the health
    /// value itself. A negative one is recorded as the last injury and reported through both health
    /// events.
    /// </summary>
    public void WorldBossModifyHealth(float delta, bool isCritHurt = false)
    {
        if (delta > 0)
        {
            _health = delta;
        }
        else
        {
            _lastInjury = -delta;
            if (OnHealthChangedEvent != null)
            {
                OnHealthChangedEvent(delta, (isCritHurt) ? HpChangeMiscType.CritHurt : HpChangeMiscType.Default);
            }
            if (OnWorldBossHurtHealthChangedEvent != null)
            {
                OnWorldBossHurtHealthChangedEvent(_lastInjury);
            }
        }
    }

    /// <summary>
    /// Callers pass negative values for damage. While static HP remains after absorption, health is
    /// untouched yet the full delta is still reported; otherwise the remainder is clamped into
    /// 0..MaxHealth. An unchanged result clears _lastInjury and raises nothing. Example: health
    /// 100, max 120 and delta +50 give 120, resultDelta +20 and _lastInjury -20.
    /// </summary>
    public void ModifyHealth(float delta, bool isCritHurt = false, bool isKnifeHurt = false)
    {
        if (_sceneType == ActorSceneType.WorldBoss)
        {
            WorldBossModifyHealth(delta, isCritHurt);
            return;
        }
        // Stored so IsCritHurt reflects the most recent hit after this returns.
        _isCritHurt = isCritHurt;
        float resultDelta = 0.0f;
        var staticHpResultDelta = UpdateStaticHp(delta);
        //add boss static hp
        if (StaticHp > 0)
        {
            resultDelta = delta;
        }
        else
        {
            delta = staticHpResultDelta;
            ObscuredFloat oldValue = _health;
            float curValue = Mathf.Clamp(oldValue + delta, 0.0f, _attributes.MaxHealth);
            if (oldValue == curValue)
            {
                _lastInjury = 0.0f;
                return;
            }
            resultDelta = curValue - oldValue;
            _health = curValue;
        }
        _lastInjury = -resultDelta;
        if (OnHealthChangedEvent != null)
        {
            // Knife damage is tagged KnifeHurt even when it was also a crit.
            if (isKnifeHurt) {
                OnHealthChangedEvent(resultDelta, HpChangeMiscType.KnifeHurt);
            } else {
                OnHealthChangedEvent(resultDelta, (_isCritHurt) ? HpChangeMiscType.CritHurt : HpChangeMiscType.Default);
            }
           
        }
    }
    #endregion

    #region Mana 魔法值相关
    /// <summary>
    /// Clamped to 0..MaxMana; only a real change is stored and reported, with the signed
    /// difference.
    /// </summary>
    public float Mana
    {
        get { return _mana; }
        set
        {
            value = Mathf.Clamp(value, 0.0f, _attributes.MaxMana);
            float oldValue = _mana;
            if (oldValue == value)
            {
                return;
            }
            float delta = value - oldValue;
            _mana = value;
            if (OnManaChangedEvent != null)
            {
                OnManaChangedEvent(delta);
            }
        }
    }
    #endregion

    #region Invincible 无敌相关
    private bool _isInvincible;
    private float _invincibleTime;
    private bool _isAnimatorInvincible;
    /// <summary>
    /// Invincibility granted by animation events, combined with the timed flag so OnInvincibleEvent
    /// fires only when the overall state flips; attached renderers turn transparent while it is on.
    /// </summary>
    bool IsAnimatorInvicible
    {
        set
        {
            if (_isAnimatorInvincible != value)
            {
                bool oldValue = IsInvincible;
                _isAnimatorInvincible = value;
                bool newValue = IsInvincible;
                if (newValue != oldValue)
                {
                    if (OnInvincibleEvent != null)
                        OnInvincibleEvent(newValue);
                }
                UpdateRenderAlpha(_isAnimatorInvincible ? 0 : 1);
            }
        }
    }
    /// <summary>
    /// True when either the timer or the animator flag is set.
    /// </summary>
    public bool IsInvincible
    {
        get { return _isInvincible || _isAnimatorInvincible; }
        private set
        {
            if (_isInvincible != value)
            {
                bool oldValue = IsInvincible;
                _isInvincible = value;
                bool newValue = IsInvincible;
                if (newValue != oldValue)
                {
                    if (OnInvincibleEvent != null)
                        OnInvincibleEvent(newValue);
                }
            }
        }
    }

    /// <summary>
    /// Remaining invincibility in seconds, never negative; setting it also updates IsInvincible,
    /// and Tick lowers it.
    /// </summary>
    public float InvincibleTime
    {
        get { return _invincibleTime; }
        private set
        {
            _invincibleTime = Mathf.Max(0.0f, value);
            IsInvincible = _invincibleTime > 0.0f;
        }
    }

    /// <summary>
    /// Durations add up rather than replace. From 1 s of invincibility, SetInvincible(true, 0.5)
    /// leaves 1.5 s, and a following SetInvincible(false, 2) clamps to 0 and ends it.
    /// </summary>
    public void SetInvincible(bool isInvincible, float duration)
    {
        if (!isInvincible)
        {
            duration = -duration;
        }
        InvincibleTime += duration;
    }
    #endregion

    #region Unbeatable 无敌相关
    /// <summary>
    /// Nesting counter held as a float: every SetUnbeatable(true) needs a matching
    /// SetUnbeatable(false), and the actor is unbeatable while the count is positive. Example: two
    /// enables and one disable leave 1, still unbeatable.
    /// </summary>
    private float _isUnbeatable;
    public bool IsUnbeatable
    {
        get { return _isUnbeatable > 0f; }
    }

    public void SetUnbeatable(bool isUnbeatable)
    {
        _isUnbeatable += isUnbeatable ? 1f : -1f;
    }
    #endregion

    #region SuperArmor 霸体相关
    private bool _isSuperArmor;
    public void SetSuperArmor(bool isSuperArmor)
    {
        IsSuperArmor = isSuperArmor;
    }
    /// <summary>
    /// The tenacity setters recompute it whenever Tenacity plus AdditionalTenacity crosses zero,
    /// and SetSuperArmor sets it directly; ReduceTenacity does nothing while it is false.
    /// </summary>
    public bool IsSuperArmor
    {
        get { return _isSuperArmor; }
        private set
        {
            if (_isSuperArmor == value)
            {
                return;
            }
            _isSuperArmor = value;
        }
    }
    #endregion

    #region Floatings 霰值霸体相关（包括防御霸体）
    /// <summary>
    /// True once Floating has used the floating value up completely.
    /// </summary>
    public bool IsFloatingTired
    {
        get { return _floatingValue == 0; }
    }

    private bool _isDefenceBroken;
    /// <summary>
    /// Set when blocking drains stamina to zero or the actor starts dying; the Stamina setter
    /// clears it once stamina refills to its maximum.
    /// </summary>
    public bool IsDefenceBroken
    {
        get { return _isDefenceBroken; }
        private set
        {
            if (_isDefenceBroken == value)
            {
                return;
            }
            _isDefenceBroken = value;
            if (OnDefenceBrokenEvent != null)
            {
                OnDefenceBrokenEvent(_isDefenceBroken);
            }
        }
    }
    #endregion

    #region OnHurts 受击
    public bool IsFallDown
    {
        get { return _onHurtState == ActorOnHurtState.FallDown; }
    }

    public bool IsFloating
    {
        get { return _onHurtState == ActorOnHurtState.Floating; }
    }
    #endregion

    #region Defend 防御
    public bool IsDefending
    {
        get { return _isDefending; }
    }

    /// <summary>
    /// Blocked while the defence is broken or a special state reports the actor trapped; with no
    /// special state only the broken flag matters.
    /// </summary>
    public bool CanDefend
    {
        get
        {
            if (_isDefenceBroken)
            {
                return false;
            }
            if (_specialState != null)
            {
                return !_specialState.IsTrapped;
            }
            return true;
        }
    }
    #endregion

    #region Dash 翻滚
    /// <summary>
    /// Unlike CanDashPrivate, this can report the reason through OnDashFailedEvent; a broken
    /// defence is reported in preference to lack of stamina.
    /// </summary>
    public bool CanDash(bool isSendFailedEvent = true)
    {
        bool isNotStaminaEnough = (float)_stamina < _dashStaminaCost;
        bool result = !_isDefenceBroken && !isNotStaminaEnough;
        if (!result && isSendFailedEvent)
        {
            if (OnDashFailedEvent != null)
            {
                OnDashFailedEvent(_isDefenceBroken ? DashFailedType.DefenceBroken : DashFailedType.StaminaNotEnough);
            }
        }
        return result;
    }
    #endregion

    #region Tenacity 韧性
    /// <summary>
    /// Empties every tenacity pool. The temporary animator tenacity is removed first so its share
    /// also leaves the additional cap; with all pools at zero the setters drop super armor.
    /// </summary>
    private void ClearTenacity()
    {
        ClearTempTenacity();
        AdditionalTenacity = 0.0f;
        Tenacity = 0.0f;
    }

    /// <summary>
    /// Tenacity takes damage only under super armor, with additional tenacity absorbing first and
    /// any excess coming off base tenacity. Example: additional 10, base 50 and delta 30 leave
    /// additional at 0 (clamped from -20) and base at 30. A delta of 8 leaves 2 additional and the
    /// base untouched.
    /// </summary>
    private void ReduceTenacity(float delta)
    {
        if (IsSuperArmor == false)
        {
            return;
        }
        var value = delta;
        //攻击会优先打掉额外韧性
        if (AdditionalTenacity > 0.0f)
        {
            value = delta - AdditionalTenacity;
            AdditionalTenacity -= delta;
            if (value <= 0.0f)
            {
                return;
            }
        }
        Tenacity -= value;
    }

    /// <summary>
    /// Amount added by SetTempTenacity for the current animator state, so ClearTempTenacity can
    /// remove exactly that much.
    /// </summary>
    private float _animatorTempTenacity;

    /// <summary>
    /// Cap of additional tenacity from all current sources; stand-up refills AdditionalTenacity to
    /// it, and RemoveAdditionalTenacity trims the current value down to it.
    /// </summary>
    private float _maxAdditionalTenacity;
    private float _additionalTenacity;
    public float AdditionalTenacity
    {
        get { return _additionalTenacity; }
        // Negative values clamp to 0; there is no upper clamp here.
        private set
        {
            if (value < 0.0f)
            {
                value = 0.0f;
            }
            if (_additionalTenacity == value)
            {
                return;
            }
            _additionalTenacity = value;
            // Super armor follows whether any tenacity remains across both pools.
            IsSuperArmor = _tenacity + _additionalTenacity > 0.0f;
        }
    }

    private float _tenacity;
    public float Tenacity
    {
        get { return _tenacity; }
        private set
        {
            // Clamped to 0..MaxTenacity before the super-armor recomputation.
            value = Mathf.Clamp(value, 0.0f, MaxTenacity);
            if (_tenacity == value)
            {
                return;
            }
            _tenacity = value;
            IsSuperArmor = _tenacity + _additionalTenacity > 0.0f;
        }
    }
    #endregion

    #region Stamina 体力
    /// <summary>
    /// Clamped to 0..maxStamina. Any decrease stamps _spReduceTime to delay regeneration in Tick,
    /// and reaching the maximum clears the broken defence. Example: max 100, stamina 10 and Stamina
    /// -= 25 store 0 and report -10.
    /// </summary>
    public float Stamina
    {
        get { return _stamina; }
        set
        {
            float curValue = Mathf.Clamp(value, 0.0f, _attributes.maxStamina);
            float oldValue = _stamina;
            if (oldValue == curValue)
            {
                return;
            }
            float delta = curValue - oldValue;
            if (delta < 0.0f)
            {
                _spReduceTime = TimeManager.Instance.FixedTime;
            }
            _stamina = curValue;
            if (curValue == MaxStamina)
            {
                IsDefenceBroken = false;
            }
            if (OnStaminaChangedEvent != null)
            {
                OnStaminaChangedEvent(delta);
            }
        }
    }
    #endregion

    #region Floating 霰值
    private float _floatingValue;
    public float FloatingValue
    {
        get { return _floatingValue; }
        private set
        {
            // Clamped to 0..MaxFloatingValue; no event is raised.
            value = Mathf.Clamp(value, 0.0f, MaxFloatingValue);
            if (_floatingValue == value)
            {
                return;
            }
            _floatingValue = value;
        }
    }
    #endregion

    #region Speed 基础速度
    public float BaseSpeed
    {
        get { return _baseSpeed; }
        set
        {
            if (_baseSpeed == value)
            {
                return;
            }
            
            _baseSpeed = value;
            if (OnBaseSpeedChangedEvent != null)
            {
                OnBaseSpeedChangedEvent();
            }
        }
    }
    #endregion

    #region Misc
    /// <summary>
    /// Raises both the cap and the current value, so the tenacity counts at once and stand-up
    /// refills to the new cap.
    /// </summary>
    public void AddAdditionalTenacity(float delta)
    {
        _maxAdditionalTenacity += delta;
        AdditionalTenacity += delta;
    }

    /// <summary>
    /// Lowers the cap and trims the current value only if it now exceeds the cap, so spent tenacity
    /// is not refunded. Example: cap 30, current 12 and a removal of 20 give cap 10 and current 10.
    /// </summary>
    public void RemoveAdditionalTenacity(float delta)
    {
        _maxAdditionalTenacity -= delta;
        if (AdditionalTenacity > _maxAdditionalTenacity)
        {
            AdditionalTenacity = _maxAdditionalTenacity;
        }
    }

    private float _dashStaminaCost;
    private float _spReduceTime;

    /// <summary>
    /// Crit flag of the last ModifyHealth call; OnDOT resets it to false.
    /// </summary>
    public bool IsCritHurt
    {
        get { return _isCritHurt; }
    }

    public bool IsSuddenDie
    {
        get { return _isSuddenDie; }
    }


    /// <summary>
    /// Positive for damage and negative for healing, because ModifyHealth stores the negated
    /// change; zeroed when a hit is blocked or changes nothing.
    /// </summary>
    public float LastInjury
    {
        get { return _lastInjury; }
    }

    public float LastSoulPressInjury
    {
        get { return _lastSoulPressInjury; }
    }

    /// <summary>
    /// Set by the last OnHurt or OnHurtByKnife that passed the early checks: the injury when not
    /// blocked, otherwise 0.
    /// </summary>
    public float LastHurtRecoverHp
    {
        get { return _lastHurtRecoverHp; }
    }

    /// <summary>
    /// Attacker and defender form a cycle: Human over Hun, Hun over XuQuan, XuQuan over Human.
    /// Every other pairing, including equal types, gives false.
    /// </summary>
    private bool IsRestrainRalationShip(BaseAttackState attacker)
    {
        //判断仙与灵和值
        if ((attacker.Restrain == Restrain.Human && Attack.Restrain == Restrain.Hun) ||
            (attacker.Restrain == Restrain.Hun && Attack.Restrain == Restrain.XuQuan) ||
            (attacker.Restrain == Restrain.XuQuan && Attack.Restrain == Restrain.Human))
        {
            return true;
        }
        return false;
    }

    #endregion

    #region knife
    /// <summary>
    /// Knife hit that returns false without effect when invincible, dead or fallen down. Crit
    /// chance is cri minus CritResistance, and the base term is attack minus defence but at least
    /// 1% of attack. Example: attack 100 against defence 120 gives max(-20, 1) = 1 before
    /// multipliers.
    /// </summary>
    public bool OnHurtByKnife(float atk, float cri) {
        if (IsInvincible || IsDead || IsFallDown)
        {
            return false;
        }

        bool isCritHurt = (RandomUtil.Random() < (cri - CritResistance));
        float critFactor = isCritHurt ? 2.0f : 1.0f;
        float minDamageFactor = BattleConfigManager.Instance.minDamageFactor;
        float finalDamagePct = Mathf.Max(1.0f - FinalMitigationPct, minDamageFactor);
        //攻击力 - 防御力
        float oriInjury =  Mathf.Max(atk - Defence, atk * 0.01f) * critFactor * finalDamagePct;
        float injury = oriInjury * FinalMitigationAttackHurtPct;
        // Blocking turns the injury into stamina cost. Reaching zero breaks the defence and clears
        // all tenacity, and this same hit then goes through to health below.
        if (_isDefending)
        {
            float spCost = injury * SpDefenceCostPct;
            Stamina -= spCost;
            if ((float)_stamina == 0.0f)
            {
                IsDefenceBroken = true;
                ClearTenacity();
            }
        }

        var isNeedUpdateHurt = !_isDefending || _isDefenceBroken;
        bool isHurtRecoverHp = _specialState != null && _specialState.IsEnbaleHurtRecoverHp;
        // With hurt-to-HP recovery enabled on the special state, health is not reduced, yet the
        // injury is still stored in _lastHurtRecoverHp.
        if (isNeedUpdateHurt && !isHurtRecoverHp)
        {
            ReduceTenacity(injury);
            ModifyHealth(-injury, isCritHurt, true);
            if (Global.LOG)
            {
                Debug.Log(string.Format("扣除血量:{0}", injury));
            }
        }
        else
        {
            _lastInjury = 0.0f;
            _lastSoulPressInjury = 0.0f;
        }
        //伤害转回气
        _lastHurtRecoverHp = isNeedUpdateHurt ? injury : 0;
        return true;
    }

    #endregion

    #region OnHurt 受击
    /// <summary>
    /// Main hit entry. It returns false and changes nothing when invincible or dead, or when fallen
    /// down and the block is not a fall-down hit. When unbeatable it returns false after only
    /// tenacity damage; otherwise it returns true, even when a block absorbed all damage.
    /// </summary>
    public bool OnHurt(BaseAttackState attacker, AttackBlock attackBlock)
    {
        if (IsInvincible || IsDead)
        {
            return false;
        }
        //倒地只能受指定攻击影响
        if (IsFallDown && !attackBlock.isFallDownHit)
        {
            return false;
        }
        // Under unbeatable, unblocked hits still chip tenacity by extraTenacityDamage, but health,
        // stamina and the injury values other than the two zeroed here are left alone.
        if (IsUnbeatable)
        {
            //非防御状态或防御破裂状态下扣除韧性
            if (!_isDefending || _isDefenceBroken)
            {
                ReduceTenacity(attackBlock.extraTenacityDamage);
            }
            if (Global.DEBUG)
            {
                Debug.Log(string.Format("actor:{0}无敌状态 不受伤 _isUnbeatable：{1} time:{2}", ActorName, _isUnbeatable, TimeManager.Instance.SystemTime));
            }
            _lastInjury = 0.0f;
            _lastSoulPressInjury = 0.0f;
            return false;
        }

        // Crits multiply by CRIT_DAMAGE_FACTOR plus the attacker's CritDamagePct; crit resistance
        // plays no part here, unlike in OnHurtByKnife.
        bool isCritHurt = (RandomUtil.Random() < (attacker.AbilityCrit));
        float critFactor = isCritHurt ? (CRIT_DAMAGE_FACTOR + attacker.CritDamagePct) : 1.0f;
        float minDamageFactor = BattleConfigManager.Instance.minDamageFactor;
        float finalDamagePct = Mathf.Max(1.0f + attacker.FinalDamagePct - FinalMitigationPct, minDamageFactor);
        float atk = attacker.Atk;
        float restrainFactor = 1.0f;
        float deltaRestrainFactor = 0.0f;
        //判断仙与灵和值
        if (IsRestrainRalationShip(attacker))
        {
            deltaRestrainFactor = RestrainInjuredRatio;
            restrainFactor += deltaRestrainFactor;
        }
        // Worked example: attack 200, defence 50, damageFactor 1.2, DamageFactorExtras 1, no crit
        // and finalDamagePct 1 give 180. A restrain ratio of 0.5 raises that to 270, and
        // FinalMitigationAttackHurtPct 1 keeps 270. OnRestrainEvent later reports -90, the
        // restrain share.
        float oriInjury = Mathf.Max(atk - Defence, atk * 0.01f) *
            attackBlock.damageFactor * attacker.DamageFactorExtras * critFactor * finalDamagePct;
        float oriInjury_2 = oriInjury * restrainFactor;
        float injury = oriInjury_2 * FinalMitigationAttackHurtPct;

        if (_isDefending)
        {
            // Stamina spent is injury × the block's spDamageFactor × SpDefenceCostPct; when that
            // empties stamina the defence breaks and this very hit lands in full.
            float spCost = injury * attackBlock.spDamageFactor * SpDefenceCostPct;
            Stamina -= spCost;
            if ((float)_stamina == 0.0f)
            {
                //防御破裂 清除额外韧性和韧性
                IsDefenceBroken = true;
                ClearTenacity();
            }
        }
        //防御状态下不受伤害；非防御状态以及防御破裂状态下可以扣除血量
        var isNeedUpdateHurt = !_isDefending || _isDefenceBroken;
        if (!_isDefending || _isDefenceBroken)
        {
            //扣除韧性(需要计算防御破裂攻击的额外伤害)
            ReduceTenacity(injury + attackBlock.extraTenacityDamage);
            //扣除血量 伤害为负数
            ModifyHealth(-injury, isCritHurt);
            // The restrain share is taken from the injury before FinalMitigationAttackHurtPct is
            // applied.
            float restrainCauseDamageValue = deltaRestrainFactor * oriInjury;
            if (restrainCauseDamageValue > 0f && OnRestrainEvent != null)
            {
                OnRestrainEvent(-restrainCauseDamageValue);
            }

        }
        else
        {
            _lastInjury = 0.0f;
            _lastSoulPressInjury = 0.0f;
        }
        //伤害转回气
        _lastHurtRecoverHp = isNeedUpdateHurt ? injury : 0;
        return true;
    }

    /// <summary>
    /// World-boss damage over time leaves health alone; the injury is only recorded and reported
    /// through both health events, tagged CritHurt or Default from the last crit flag.
    /// </summary>
    void WorldBossOnDOT(ActorAttackState caster, float injury, HpChangeMiscType hpChangedType = HpChangeMiscType.Default)
    {
        _lastInjury = -injury;
        if (OnHealthChangedEvent != null)
        {
            OnHealthChangedEvent(-injury, (_isCritHurt) ? HpChangeMiscType.CritHurt : HpChangeMiscType.Default);
        }
        if (OnWorldBossHurtHealthChangedEvent != null)
        {
            OnWorldBossHurtHealthChangedEvent(injury);
        }
    }

    /// <summary>
    /// Damage over time, given as a positive injury. Static HP absorbs first, and if health would
    /// not change nothing is reported and the caster is not notified. Once set, the sudden-death
    /// flag stays set. The soul-press injury is exposed in _lastSoulPressInjury only while
    /// listeners run, then reset.
    /// </summary>
    public void OnDOT(ActorAttackState caster, float injury, bool isSuddenDie = false, HpChangeMiscType hpChangedType = HpChangeMiscType.Default)
    {
        if (_sceneType == ActorSceneType.WorldBoss)
        {
            WorldBossOnDOT(caster, injury, hpChangedType);
            return;
        }
        if (isSuddenDie)
        {
            _isSuddenDie = isSuddenDie;
        }
        _isCritHurt = false;

        float resultDelta = 0f;

		var staticHpResultDelta = UpdateStaticHp(-injury);
		if(StaticHp > 0)
		{
			//boss
			resultDelta = -injury;
		}
		else
		{
			ObscuredFloat oldValue = _health;
			// The positive overflow from the static pool replaces the injury. Example: a pool of
			// 50 and an injury of 80 leave 30 for health.
			injury = -staticHpResultDelta;
			float curValue = Mathf.Clamp((float)oldValue - injury, 0.0f, _attributes.MaxHealth);

			if (oldValue == curValue)
			{
				_lastInjury = 0.0f;
                _lastSoulPressInjury = 0.0f;
				return;
			}
			resultDelta = curValue - (float)oldValue;
			_health = curValue;
		}
        _lastInjury = -resultDelta;
        _lastSoulPressInjury = 0.0f;//计算前置0，方便客户端逻辑
        if (hpChangedType == HpChangeMiscType.SoulPressHurt)
        {
            _lastSoulPressInjury = -resultDelta;
        }
        if (OnHealthChangedEvent != null)
        {
            OnHealthChangedEvent(resultDelta, hpChangedType);
        }//伤害产生的dot不会转回去
        caster.OnHit(Attack, caster.AttackBlock, HitType.DOT);//通知施法者施法范围内有目标
        _lastSoulPressInjury = 0.0f;//计算后置0，缓存给OnDamageFeedBack，避免OnDie导致战斗统计为0
    }
    #endregion

    #region SpecialEvents

    #region IsDead 死亡相关
    /// <summary>
    /// True only after Dead or another path sets IsAlive false; a dying actor is neither alive nor
    /// dead.
    /// </summary>
    public bool IsDead
    {
        get { return !_isAlive; }
    }

    private bool _isAlive;
    /// <summary>
    /// Death fires OnDeadEvent and then sends the animator to idle, after which the idle sync
    /// deactivates the object.
    /// </summary>
    public bool IsAlive
    {
        get { return _isAlive && !_isDying; }
        private set
        {
            if (_isAlive == value)
            {
                return;
            }
            _isAlive = value;
            if (!_isAlive)
            {
                if (OnDeadEvent != null)
                {
                    OnDeadEvent(this);
                }
                ForceSyncAnimatorToIdleState();
            }
        }
    }
    public bool IsDying
    {
        get { return _isDying; }
        // Entering the dying state drops tenacity, empties stamina, breaks the defence, pauses the
        // special state and removes the soul-press skin effect before OnDyingEvent fires, so
        // listeners see the settled state. Leaving it has no side effects.
        private set
        {
            if (_isDying == value)
            {
                return;
            }
            _isDying = value;
            if (_isDying)
            {
                ClearTenacity();
                Stamina = 0.0f;
                IsDefenceBroken = true;
                if (_specialState != null)
                {
                    _specialState.SetPause(true);
                }
                UpdateActorEffect(SoulPressMgr.GetSkinId(SoulPressStage), ActorEffectUpdateMode.Remove);
                if (OnDyingEvent != null)
                {
                    OnDyingEvent(this);
                }
            }
        }
    }
    private bool _isDying;

    public override void UpdateActorEffect(int fxId, ActorEffectUpdateMode mode, int sortingOrder = 0, string sortingLayerName = "EffectFront")
    {
        _effectLite.UpdateActorEffect(fxId, mode, sortingOrder, sortingLayerName);
    }
    

    public int SoulPressStage {
        get {
            return _attributes.soulPressStage;
        }
    }

    public int SkeletonStage {
        get {
            return _attributes.skeletonStage;
        }
    }
    
    /// <summary>
    /// Always passes through dying first, so its cleanup and OnDyingEvent run even for an instant
    /// death, then clears dying and marks the actor dead.
    /// </summary>
    public void Dead()
    {
        if (!IsDying)
        {
            IsDying = true;
        }
        IsDying = false;
        IsAlive = false;
    }
    #endregion

    #region Defend 防御相关
    /// <summary>
    /// Repeats are ignored. Raising the guard fails with only a debug warning when CanDefend is
    /// false, while lowering it always succeeds.
    /// </summary>
    public void Defend(bool isDefend)
    {
        if (_isDefending == isDefend)
        {
            return;
        }
        if (isDefend && !CanDefend)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Can not defend!"));
            }
            return;
        }
        _isDefending = isDefend;
    }
    #endregion

    #region Run 移动相关
    /// <summary>
    /// Only forwards the target to OnRunEvent; no state here changes.
    /// </summary>
    public void Run(float target)
    {
        if (OnRunEvent != null)
        {
            OnRunEvent(target);
        }
    }
    #endregion

    #region Dash 翻滚相关
    /// <summary>
    /// Same rule as CanDash, but it logs in debug builds instead of raising OnDashFailedEvent.
    /// </summary>
    private bool CanDashPrivate
    {
        get
        {
            if (!_isDefenceBroken && (float)_stamina >= _dashStaminaCost)
            {
                return true;
            }
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Can not dash!"));
            }
            return false;
        }
    }

    /// <summary>
    /// A failed check leaves stamina untouched and raises nothing; on success the cost is taken
    /// before OnDashEvent, so listeners see the reduced stamina.
    /// </summary>
    public void Dash(MoveDirection dir)
    {
        if (!CanDashPrivate)
        {
            return;
        }
        Stamina -= _dashStaminaCost;
        if (OnDashEvent != null)
        {
            OnDashEvent(dir);
        }
    }
    #endregion

    #region Floating 霰值霸体相关（包括防御霸体）
    /// <summary>
    /// Positive deltas lower the floating value, which the setter clamps at zero.
    /// </summary>
    public void Floating(float delta)
    {
        FloatingValue = _floatingValue - delta;
    }
    #endregion

    #region FallDown 击倒相关
    private bool _isForceFallDwon;
    /// <summary>
    /// Forcing a fall strips every tenacity pool and the floating value and sets a very large
    /// gravity scale so the actor drops at once; clearing the flag restores a gravity scale of 1.
    /// </summary>
    public bool IsForceFallDwon
    {
        get { return _isForceFallDwon; }
        set
        {
            if (_isForceFallDwon == value)
            {
                return;
            }
            _isForceFallDwon = value;
            if (_isForceFallDwon)
            {
                AdditionalTenacity = 0.0f;
                Tenacity = 0.0f;
                FloatingValue = 0.0f;
                SpecialState.SetGravityScale(100000.0f);
            }
            else
            {
                SpecialState.SetGravityScale(1.0f);
            }
        }
    }
    public void SetForceFallDwon()
    {
        IsForceFallDwon = true;
    }
    #endregion

    #region HurtState 受击
    /// <summary>
    /// Reaching FallDown ends a forced fall. Standing up refills tenacity, additional tenacity up
    /// to its cap and the floating value to their maxima before OnStandUpEvent fires.
    /// </summary>
    public void UpdateOnHurtState(ActorOnHurtState state, bool isStandUp)
    {
        OnHurtState = state;
        if (state == ActorOnHurtState.FallDown)
        {
            IsForceFallDwon = false;
        }
        if (isStandUp)
        {
            Tenacity = MaxTenacity;
            AdditionalTenacity = _maxAdditionalTenacity;
            FloatingValue = MaxFloatingValue;
            if (OnStandUpEvent != null)
            {
                OnStandUpEvent();
            }
        }
    }

    public ActorOnHurtState OnHurtState
    {
        get { return _onHurtState; }
        private set
        {
            if (_onHurtState == value)
            {
                return;
            }
            _onHurtState = value;
            if (OnHurtStateChangedEvent != null)
            {
                OnHurtStateChangedEvent(_onHurtState);
            }
        }
    }
    #endregion

    #region BaseState 基础状态
    string GetBaseFsmState()
    {
        return _baseFsm != null ? _baseFsm.ActiveStateName : string.Empty;
    }
    public bool IsInState(ActorBaseState state)
    {
        return CurState == state;
    }

    /// <summary>
    /// A change stores the old value in PreState before OnBaseStateChangedEvent fires; repeats are
    /// ignored, so after any change PreState differs from CurState.
    /// </summary>
    public ActorBaseState CurState
    {
        get { return _curState; }
        private set
        {
            if (_curState == value)
            {
                return;
            }
            _preState = _curState;
            _curState = value;
            if (OnBaseStateChangedEvent != null)
            {
                OnBaseStateChangedEvent(_curState);
            }
        }
    }
    public ActorBaseState PreState
    {
        get { return _preState; }
    }

    /// <summary>
    /// Public entry that sets CurState; reports of the current state change nothing.
    /// </summary>
    public void OnBaseStateChanged(ActorBaseState state)
    {
        CurState = state;
    }


    /// <summary>
    /// Helpers from here on call OnAnimatorMove first. If the animator has already entered a new
    /// state, the previous state's properties are cleared now, instead of that later check wiping
    /// the property being set.
    /// </summary>
    void EnableTempInvicible()
    {
        OnAnimatorMove();
        IsAnimatorInvicible = true;
    }

    void DisableTempInvicible()
    {
        IsAnimatorInvicible = false;
    }

    /// <summary>
    /// Only one temporary tenacity applies per animator state; a second call while some is active
    /// is ignored until ClearTempTenacity runs on the next state change.
    /// </summary>
    void SetTempTenacity(float tenacity)
    {
        OnAnimatorMove();
        if (_animatorTempTenacity > 0.0f)
        {
            return;
        }
        _animatorTempTenacity = tenacity;
        AddAdditionalTenacity(_animatorTempTenacity);
    }

    void ClearTempTenacity()
    {
        RemoveAdditionalTenacity(_animatorTempTenacity);
        _animatorTempTenacity = 0.0f;
    }

    /// <summary>
    /// Attack instances are keyed by name here and by id in the V2 variants; the removal methods
    /// skip the OnAnimatorMove call and act on the handler directly.
    /// </summary>
    void AddAttackInstance(string name)
    {
        OnAnimatorMove();
        if (_attackHandler != null)
        {
            _attackHandler.AddAttack(name);
        }
    }

    void AddAttackInstanceV2(int id)
    {
        OnAnimatorMove();
        if (_attackHandler != null)
        {
            _attackHandler.AddAttack(id);
        }
    }

    void RemoveAttackInstance(string name)
    {
        if (_attackHandler != null)
        {
            _attackHandler.RemoveAttack(name);
        }
    }

    void RemoveAttackInstanceV2(int id)
    {
        if (_attackHandler != null)
        {
            _attackHandler.RemoveAttack(id);
        }
    }
    #endregion

    #region AnimatorProperties
    private bool _isTimeStopEnabled;
    private bool _isAnimationAtomic;

    public bool IsAnimationAtomic
    {
        get { return _isAnimationAtomic; }
        private set
        {
            if (_isAnimationAtomic == value)
            {
                return;
            }
            _isAnimationAtomic = value;
            if (OnAnimationAtomicChangedEvent != null)
            {
                OnAnimationAtomicChangedEvent(_isAnimationAtomic);
            }
        }
    }
    /// <summary>
    /// Time stop is one global flag, and a request is refused while any actor holds it. The owner's
    /// special state is set to ignore the global stop so that actor keeps moving.
    /// </summary>
    void EnableTimeStop()
    {
        var levelMgr = LevelManager.Instance;
        if (levelMgr.ActorTimeStop)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Time stop is already enabled!");
            }
            return;
        }
        OnAnimatorMove();
        if (_isTimeStopEnabled)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Actor {0} is already enable time stop!", Id));
            }
            return;
        }
        _isTimeStopEnabled = true;
        if (_specialState != null)
        {
            _specialState.IgnoreGlobalTimeStop = true;
        }
        LevelManager.Instance.ActorTimeStop = true;
    }

    /// <summary>
    /// Only the actor that enabled time stop can lift it through this method.
    /// </summary>
    void DisableTimeStop()
    {
        if (!_isTimeStopEnabled)
        {
            return;
        }
        _isTimeStopEnabled = false;
        if (_specialState != null)
        {
            _specialState.IgnoreGlobalTimeStop = false;
        }
        LevelManager.Instance.ActorTimeStop = false;
    }

    /// <summary>
    /// Marks the current animation atomic until DisableAnimationAtomic or the next animator state
    /// change; listeners hear only real changes.
    /// </summary>
    void EnableAnimationAtomic()
    {
        OnAnimatorMove();
        IsAnimationAtomic = true;
    }

    void DisableAnimationAtomic()
    {
        IsAnimationAtomic = false;
    }

    /// <summary>
    /// The PlayEffect variants differ only in the effect type or call used; nothing plays when
    /// ActorAttackEffect is absent.
    /// </summary>
    void PlayEffect(string name)
    {
        OnAnimatorMove();
        if (_attackEffect != null)
        {
            _attackEffect.PlayActorEffect(name, ActorEffectType.Normal);
        }
    }

    void PlayEffectFollowed(string name)
    {
        OnAnimatorMove();
        if (_attackEffect != null)
        {
            _attackEffect.PlayActorEffect(name, ActorEffectType.Followed);
        }
    }

    void PlayEffectKeepOrientation(string name)
    {
        OnAnimatorMove();
        if (_attackEffect != null)
        {
            _attackEffect.PlayActorEffectKeepOrientation(name);
        }
    }

    void PlayScreenEffect(string name)
    {
        OnAnimatorMove();
        if (_attackEffect != null)
        {
            _attackEffect.PlayActorEffect(name, ActorEffectType.Screen);
        }
    }
    #endregion

    #region AnimatorCallbacks
    private Animator _animator;
    private int _curAnimatorStateNameHash;
    /// <summary>
    /// Detects a state change by comparing layer 0's name hash with the stored one. A change clears
    /// the previous state's attack properties and then raises OnAnimatorStateChangedEvent. A
    /// pending idle sync is advanced on every call.
    /// </summary>
    void OnAnimatorMove()
    {
        AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo(0);

        int nameHash = info.nameHash;

        if (nameHash != _curAnimatorStateNameHash)
        {
            _curAnimatorStateNameHash = nameHash;
            ClearExpiredAttackProperty();
            if (OnAnimatorStateChangedEvent != null)
            {
                OnAnimatorStateChangedEvent(nameHash);
            }
        }
        if (_syncToIdleDelay != INVALID_SYNC_TO_IDLE_DELAY)
        {
            OnFinishSyncAnimatorToIdleState();
        }
    }

    /// <summary>
    /// Resets the skill and attack parameters, jumps layer 0 to the start of idle, and arms a
    /// one-call delay before OnFinishSyncAnimatorToIdleState starts checking for idle.
    /// </summary>
    void ForceSyncAnimatorToIdleState()
    {
        ActorAnimatorHash actorAnimatorHash = ActorResourceManager.Instance.ActorAnimatorHash;
        _animator.SetBool(actorAnimatorHash.skillAttackParamHash, false);
        _animator.SetBool(actorAnimatorHash.skillAttackP2ParamHash, false);
        _animator.SetInteger(actorAnimatorHash.attackIdParamHash, 0);
        _animator.Play(actorAnimatorHash.idleStateHash, 0, 0.0f);
        _syncToIdleDelay = 1;
    }

    /// <summary>
    /// The first call after the force only uses up the delay. Later calls wait until the stored
    /// hash is idle, then disarm the sync, clear attack properties and deactivate the object.
    /// </summary>
    void OnFinishSyncAnimatorToIdleState()
    {
        if (_syncToIdleDelay > 0)
        {
            _syncToIdleDelay--;
            return;
        }
        if (_curAnimatorStateNameHash != ActorResourceManager.Instance.ActorAnimatorHash.idleStateHash)
        {
            return;
        }
        _syncToIdleDelay = INVALID_SYNC_TO_IDLE_DELAY;
        ClearExpiredAttackProperty();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears everything tied to one animator state: attack instances, animator invincibility,
    /// temporary tenacity, any time stop this actor holds and animation atomicity.
    /// </summary>
    void ClearExpiredAttackProperty()
    {
        if (_attackHandler != null)
        {
            _attackHandler.ClearAttack();
        }
        DisableTempInvicible();
        ClearTempTenacity();
        DisableTimeStop();
        DisableAnimationAtomic();
    }

    void AnimationEventLog(string e)
    {
    }
    #endregion

    #region TriggerBuff
    /// <summary>
    /// Forwards to listeners with this actor's camp and form, read from the ActorAttackState cached
    /// in Awake.
    /// </summary>
    public void OnTriggerBuff(int passiveSkillId, bool isAdd) {
        if (OnTriggerBuffEvent != null)
        {
            OnTriggerBuffEvent(_attack.Camp, _formType, passiveSkillId, isAdd);
        }
    }
    #endregion

    public override Vector3 GetFollowPos(ActorFollowType type, bool isFaceRight)
    {
        return _attachPoint.GetFollowPos(type, isFaceRight);
    }

    private ActorOrienter _orienter;
    private ActorInitializer _initializer;
    private ActorAttackState _attack;
    private AttackHandler _attackHandler;
    private ActorAIState _aiState;
    private ActorSpecialState _specialState;

    private ActorController _controller;
    private Transform _cachedTransform;

	private ActorAttachPoint _attachPoint;

    private ActorStateProxy _actorStateProxy;
    private ActorAttackEffect _attackEffect;
    private ActorEffectLite _effectLite;
    private PlayMakerFSM _baseFsm;
    /// <summary>
    /// Same pattern for the LingLuo buff, also passing the attack state itself.
    /// </summary>
    public void OnTriggerLingLuoBuff(int SkillId, float popTime) {
        if (OnTriggerLingLuoBuffEvent != null)
        {
            OnTriggerLingLuoBuffEvent(_attack, _attack.Camp, SkillId, popTime);
        }
    }
    private ActorMiscType _miscType;
    private ActorSceneType _sceneType;
    private FormType _formType;

    #region ActorProperty
    private bool _isSuddenDie;
    private bool _isDefending;

    private bool _isCritHurt;
    private float _lastInjury;
    private float _lastSoulPressInjury;
    private float _lastHurtRecoverHp;
    private ObscuredFloat _health;
    private ObscuredFloat _mana;
    private ObscuredFloat _stamina;
    private float _maxStaticHp;
    private float _staticHp;

    /// <summary>
    /// Buff-driven additions layered on the base attributes; Init clears them.
    /// </summary>
    private ActorAdditionalAttributes _additionalAttributes;
    #endregion

    /// <summary>
    /// Attached renderers registered through UpdateRenderer, kept separate from RendererList.
    /// </summary>
    private List<SpriteRenderer> _attachRendererList = new List<SpriteRenderer>();

    public string ActorName
    {
        get { return ""; }
    }

    private ActorAppearanceType _appearanceType;
    private float _assemblyPoint;
    /// <summary>
    /// Makes a repeat Init call return early; OnDisable and ResetAttributes clear it.
    /// </summary>
    bool _initialized = false;
    #endregion
}
