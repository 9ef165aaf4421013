/*
 * Runs an actor's combat layer: attack attributes with additive bonuses, active buffs, passive
 * skills and castable skill instances. Init rebuilds this state from the attributes given to
 * SetAttributes. It clears old buffs and passive skills, zeroes bonuses and adds default buffs. It
 * then creates skill instances, maps their animation clips into a per-object override controller,
 * and creates passive skills, which are enabled only if the battle has already started. While the
 * component is enabled, a repeating unscaled timer calls Tick to advance buffs and skill states. A
 * cast runs CanCastSkill, CastSkill, any UpdateSkillPhase calls, then FinishSkill, with at most
 * one skill active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ActorBasicState))]
public class ActorAttackState : BaseAttackState {

    /// <summary>
    /// Spacing in seconds of the repeating timer that calls Tick; buffs are advanced by the
    /// measured BuffFixedTime gap, not by this constant.
    /// </summary>
    private const float TICK_INTERVAL = 0.1f;
    private List<Buff> _buffList = new List<Buff>();
    private List<PassiveSkill> _passiveSkillList = new List<PassiveSkill>();
    private List<SkillInstance> _skillList = new List<SkillInstance>();

    /// <summary>
    /// BuffFixedTime at the previous Tick; OnEnable resets it so the first tick after re-enabling
    /// does not count the time spent disabled.
    /// </summary>
    private float _lastTickTime;
    /// <summary>
    /// Handle kept so OnDisable can cancel the repeating timer; nulled afterwards so a second
    /// disable does nothing.
    /// </summary>
    private TimerEvent _tickEvent;
    private ActorBasicState _actor;
    private ActorAttackAttributes _attributes;
    /// <summary>
    /// Owned copy filled by SetParentAttributes; within this class it is only exposed through
    /// ParentAttributes.
    /// </summary>
    private ActorAttackAttributes _parentAttributes;
    /// <summary>
    /// Additive bonuses layered over _attributes by the matching properties; both Init overloads
    /// zero all four.
    /// </summary>
    private float _additionalAtk;
    private float _additionalAbilityCrit;
    private float _additionalCritDamagePct;
    private float _additionalFinalDamagePct;

    /// <summary>
    /// Skill being cast, set by CastSkill and cleared by FinishSkill; while non-null, CanCastSkill
    /// refuses every other skill.
    /// </summary>
    private SkillInstance _activeSkill;
    /// <summary>
    /// Phase index of the active skill; 0 when no skill is active.
    /// </summary>
    private int _curSkillPhase;

    /// <summary>
    /// Per-object clone of the animator's override controller, so SetupSkills can replace clips
    /// without touching other actors using the same asset; stays null if Awake returned early.
    /// </summary>
    private AnimatorOverrideController _animatorController;

    public event Callback<int> OnCastSkillEvent;
    public event Callback OnSkillFinishedEvent;
    public event Callback<SkillState> OnCastSkillFailedEvent;
    public event Callback<Buff, BuffUpdateType> OnBuffChangedEvent;
    public event Callback<int> OnSkillPhaseChangedEvent;

    public ActorAttackAttributes Attributes {
        get { return this._attributes; }
        set { this._attributes = value; }
    }

    public ActorAttackAttributes ParentAttributes {
        get {
            return _parentAttributes;
        }
    }

    /// <summary>
    /// Falls back to fetching the component when Awake did not cache it, logging a warning in debug
    /// builds.
    /// </summary>
    public ActorBasicState Actor {
        get {
            if (this._actor == null) {
                this._actor = this.GetComponent<ActorBasicState>();
                if (Global.DEBUG) {
                    Debug.LogWarning("_actor not init ");
                }
            }

            return this._actor;
        }
    }

    public List<SkillInstance> SkillList {
        get { return this._skillList; }
    }

    /// <summary>
    /// Returns 0 when no skill is active, so callers can treat 0 as "none".
    /// </summary>
    public override int CurSkillId {
        get {
            return this._activeSkill != null ? this._activeSkill.Id : 0;
        }
    }

    public override int CurSkillPhase {
        get {
            return this._curSkillPhase;
        }
    }

    /// <summary>
    /// Scales the base attack speed by the actor's BaseSpeed; for example BaseSpeed 1.2 and a base
    /// value of 1.5 give 1.8.
    /// </summary>
    public override float AtkSpeed {
        get {
            return this._actor.BaseSpeed * base.AtkSpeed;
        }
    }

    public List<Buff> BuffList {
        get {
            return _buffList;
        }
    }

    /// <summary>
    /// Effective attack is the attribute value plus the bonus; Atk 100 with AdditionalAtk 20
    /// returns 120, while BaseAtk still returns 100.
    /// </summary>
    public override float Atk {
        get {
            return _attributes.Atk + _additionalAtk;
        }
    }

    public override float BaseAtk {
        get {
            return _attributes.Atk;
        }
    }

    public float AdditionalAtk {
        get {
            return _additionalAtk;
        }
        set {
            _additionalAtk = value;
        }
    }

    /// <summary>
    /// Same pattern as Atk: attribute crit plus _additionalAbilityCrit.
    /// </summary>
    public override float AbilityCrit {
        get {
            return _attributes.AbilityCrit + _additionalAbilityCrit;
        }
    }

    public float BaseCrit {
        get {
            return _attributes.AbilityCrit;
        }
    }

    public override float BaseAbilityCrit {
        get {
            return _attributes.AbilityCrit;
        }
    }

    public float AdditionalAbilityCrit {
        get {
            return _additionalAbilityCrit;
        }
        set {
            _additionalAbilityCrit = value;
        }
    }

    /// <summary>
    /// Unlike Atk and AbilityCrit, this reads and writes only the additional value, with no
    /// attribute part added.
    /// </summary>
    public override float CritDamagePct {
        get {
            return _additionalCritDamagePct;
        }
        set {
            _additionalCritDamagePct = value;
        }
    }

    /// <summary>
    /// Attribute value plus _additionalFinalDamagePct; for example 0.1 plus 0.05 returns 0.15.
    /// </summary>
    public override float FinalDamagePct {
        get {
            return _attributes.FinalDamagePct + _additionalFinalDamagePct;
        }
    }

    public float AdditionalFinalDamagePct {
        get {
            return _additionalFinalDamagePct;
        }
        set {
            _additionalFinalDamagePct = value;
        }
    }

    protected override void Awake() {
        base.Awake();

        // Keeps an attacker type chosen in the inspector; only Default is replaced by Actor.
        this._type = this.type != AttackerType.Default ? this.type : AttackerType.Actor;

        Animator animator = this.GetComponent<Animator>();
        if (animator == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("Animator not bind!");
            }
            return;
        }

        // Clips can be swapped by name only on an override controller; without one Awake stops
        // here, and _actor is neither cached nor subscribed to dying.
        AnimatorOverrideController overrideController = animator.runtimeAnimatorController as AnimatorOverrideController;
        if (overrideController == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("AnimatorOverrideController not bind!");
            }
            return;
        }

        // Builds a fresh override controller with the same base controller and clip overrides and
        // assigns it back to the animator, so later per-slot clip changes stay local to this
        // object.
        this._animatorController = new AnimatorOverrideController();
        this._animatorController.runtimeAnimatorController = overrideController.runtimeAnimatorController;
        this._animatorController.clips = overrideController.clips;
        animator.runtimeAnimatorController = this._animatorController;

        this._actor = this.GetComponent<ActorBasicState>();
        // Removed again in OnDestroy so the actor does not keep calling into a destroyed
        // component.
        this._actor.OnDyingEvent += this.OnDying;
    }

    private void OnDestroy()
    {
        if (this._actor != null)
        {
            this._actor.OnDyingEvent -= this.OnDying;
        }
    }

    private void OnEnable() {
        // Starts the interval measurement from the current buff clock.
        _lastTickTime = Singleton<TimeManager>.Instance.BuffFixedTime;

        // Registers Tick on unscaled time every TICK_INTERVAL with no initial delay; the handle is
        // kept for cancellation.
        _tickEvent = Singleton<TimerEventMgr>.Instance.Add(0f, Tick, 0, TICK_INTERVAL, TimeType.Unscaled);
    }

    private void OnDisable() {
        if (_tickEvent != null) {
            _tickEvent.Cancel();
            _tickEvent = null;
        }
    }

    protected override void Start(){
        base.Start();
    }

    /// <summary>
    /// Copies field values into an owned instance instead of storing the reference. Atk and
    /// AbilityCrit are read from their BeforeDecrypt variants, and both lists are cleared and
    /// refilled.
    /// </summary>
    public void SetParentAttributes(ActorAttackAttributes attributes) {
        if (_parentAttributes == null) {
            _parentAttributes = new ActorAttackAttributes();
        }
        this._parentAttributes.Atk = attributes.AtkBeforeDecrypt;
        this._parentAttributes.AbilityCrit = attributes.AbilityCritBeforeDecrypt;
        this._parentAttributes.FinalDamagePct = attributes.FinalDamagePct;
        this._parentAttributes.passiveSkillDelayOffset = attributes.passiveSkillDelayOffset;
        this._parentAttributes.passiveSkills.Clear();
        this._parentAttributes.passiveSkills.AddRange(attributes.passiveSkills);

        this._parentAttributes.skills.Clear();
        this._parentAttributes.skills.AddRange(attributes.skills);
    }

    /// <summary>
    /// Must run before Init, because InitSkills and InitPassiveSkills build their instances from
    /// _attributes.skills and _attributes.passiveSkills.
    /// </summary>
    public void SetAttributes(ActorAttackAttributes attributes) {
        if (_attributes == null) {
            _attributes = new ActorAttackAttributes();
        }
        this._attributes.Atk = attributes.AtkBeforeDecrypt;
        this._attributes.AbilityCrit = attributes.AbilityCritBeforeDecrypt;
        this._attributes.FinalDamagePct = attributes.FinalDamagePct;
        this._attributes.passiveSkillDelayOffset = attributes.passiveSkillDelayOffset;

        this._attributes.skills.Clear();
        this._attributes.skills.AddRange(attributes.skills);

        this._attributes.passiveSkills.Clear();
        this._attributes.passiveSkills.AddRange(attributes.passiveSkills);
    }

    /// <summary>
    /// Updates only Atk and AbilityCrit; skills and passives are untouched, and _attributes must
    /// already exist or this throws.
    /// </summary>
    public void ResetAttributes(ActorAttackAttributes attack) {
        this._attributes.Atk = attack.AtkBeforeDecrypt;
        this._attributes.AbilityCrit = attack.AbilityCritBeforeDecrypt;
    }

    /// <summary>
    /// Old passive skills and buffs are cleared first so their Disable runs. Skills are created
    /// before passive skills because InitPassiveSkills reads _skillList for Entity forms.
    /// </summary>
    public override void Init(Camp camp) {
        base.Init(camp);

        ClearPassiveSkill();
        ClearBuff();

        if (_attributes == null) {
            _attributes = new ActorAttackAttributes();
        }

        _additionalAtk = 0f;
        _additionalAbilityCrit = 0f;
        _additionalCritDamagePct = 0f;
        _additionalFinalDamagePct = 0f;

        InitDefaultBuff();

        InitSkills();
        InitPassiveSkills();

        this._activeSkill = null;
        this._curSkillPhase = 0;
    }

    /// <summary>
    /// Same reset as Init(Camp) but does not create _attributes when it is null, so SetAttributes
    /// or Init(Camp) must have run before.
    /// </summary>
    public override void Init(Camp camp, Restrain restrain) {
        base.Init(camp, restrain);

        _additionalAtk = 0f;
        _additionalAbilityCrit = 0f;
        _additionalCritDamagePct = 0f;
        _additionalFinalDamagePct = 0f;

        ClearBuff();
        ClearPassiveSkill();
        InitDefaultBuff();

        InitSkills();
        InitPassiveSkills();

        this._activeSkill = null;
        this._curSkillPhase = 0;
    }

    /// <summary>
    /// Handler for the actor's OnDyingEvent: drops all passive skills and buffs and makes every
    /// skill Ready again.
    /// </summary>
    private void OnDying(ActorBasicState actor)
    {
        ClearPassiveSkill();
        ClearBuff();
        ClearSkillCD();
    }

    /// <summary>
    /// Sets every skill back to Ready, discarding any cooldown it was in.
    /// </summary>
    private void ClearSkillCD()
    {
        if (this._skillList == null)
        {
            return;
        }

        for (int i = 0; i < this._skillList.Count; i++)
        {
            this._skillList[i].SetSkillState(SkillState.Ready);
        }
    }

    /// <summary>
    /// Previous instances go back through SkillUtil.ReleaseInstance before new ones are made; null
    /// results from CreateInstance are skipped, so _skillList can be shorter than the configured
    /// list.
    /// </summary>
    private void InitSkills() {
        for (int i = 0; i < this._skillList.Count; i++) {
            SkillUtil.ReleaseInstance(this._skillList[i]);
        }
        this._skillList.Clear();

        List<Skill> skillList = this._attributes.skills;
        for (int i = 0, length = skillList.Count; i < length; ++i) {
            SkillInstance skillInstance = SkillUtil.CreateInstance(this.Camp, skillList[i]);
            if (skillInstance != null) {
                this._skillList.Add(skillInstance);
            }
        }

        this.SetupSkills();
    }

    /// <summary>
    /// For Entity forms, the passive configs attached to each created skill are added to the same
    /// passive list before it is walked; AddPassiveSkill ignores ids already present.
    /// </summary>
    private void InitPassiveSkills() {
        List<PassiveSkillConfig> passiveSkillList = this._attributes.passiveSkills;

        if (this._actor.FormType == FormType.Entity)
        {
            for (int i = 0; i < this._skillList.Count; i++)
            {
                PassiveSkillConfig[] configs = SkillUtil.GetSkillPassiveSkillList(this._skillList[i].Id);
                if (configs != null)
                {
                    for (int j = 0; j < configs.Length; j++)
                    {
                        passiveSkillList.Add(configs[j]);
                    }
                }
            }
        }

        for (int i = 0, length = passiveSkillList.Count; i < length; ++i) {
            this.AddPassiveSkill(passiveSkillList[i]);
        }

        // Passive skills created before battle start stay inactive until EnableSkill is called.
        LevelManager level = Singleton<LevelManager>.Instance;
        if (level.IsBattleStart) {
            this.EnableSkill();
        }
    }

    /// <summary>
    /// Calls Enable on every passive skill with this component as owner; calling it twice enables
    /// each skill twice.
    /// </summary>
    public void EnableSkill() {
        for (int i = 0; i < this._passiveSkillList.Count; ++i) {
            PassiveSkill item = this._passiveSkillList[i];
            item.Enable(this);
        }
    }

    /// <summary>
    /// Quits without assigning slots when the character resource or its animation set is missing.
    /// Otherwise slots are 1-based in list order, with at most 8 skills and 2 phases each; the
    /// third skill's two phases write to "Skill3_p1" and "Skill3_p2".
    /// </summary>
    private void SetupSkills() {
        CharacterResourceConfig.CharacterResource res = CharacterResourceConfig.GetResource(this._actor.PrefabId, this._actor.Stage);
        if (res == null || string.IsNullOrEmpty(res.prefab)) {
            return;
        }
        ActorResourceManager actorResourceManager = Singleton<ActorResourceManager>.Instance;
        ActorAnimations actorAnimations = actorResourceManager.GetActorAnimations(res.prefab);
        if (actorAnimations == null) {
            return;
        }

        int skillCount = this._skillList.Count;
        // Skills past the eighth get no animator slot and no clips.
        if (skillCount > 8) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("Skill in Character {0} exceed the max count!", this.name));
            }
            skillCount = 8;
        }

        int slot = 0;
        SkillAnimationConfig config = Singleton<SkillAnimationConfig>.Instance;
        for (int i = 0; i < skillCount; i++) {
        SkillInstance skill = this._skillList[i];
        slot = i + 1;
        skill.AnimatorSlot = slot;
        SkillAnimationConfig.AnimationConfig animConfig = config.GetConfig(skill.Id);
        SkillAnimationConfig.PhaseConfig[] phaseConfigArray = animConfig.phases;
        int phaseCount = Mathf.Min(phaseConfigArray.Length, 2);
        for (int j = 0; j < phaseCount; j++) {
            SkillAnimationConfig.PhaseConfig phaseConfig = phaseConfigArray[j];
            if (phaseConfig.Equals(string.Empty)) {
                continue;
            }
            // A missing clip leaves the existing override for that key in place.
            AnimationClip clip = actorAnimations.GetAnimation(phaseConfig.animation);
            if (clip == null) {
                continue;
            }
            string clipKey = string.Format("Skill{0}_p{1}", slot,(j + 1));
            // Writes into the controller cloned in Awake; clip keys must match the names used by
            // the base controller.
            this._animatorController[clipKey] = clip;
            }
        }
    }

    /// <summary>
    /// Each Init adds these buffs with this actor as caster; the second is added only for Skeleton
    /// forms.
    /// </summary>
    private void InitDefaultBuff() {
        AddBuff(2, 1, this);

        if (this._actor.FormType == FormType.Skeleton)
        {
            AddBuff(30500, 1, this);
        }
    }

    /// <summary>
    /// Unlike AddBuff, this skips the special-state, immunity and battle-type checks and always
    /// uses this actor as caster. A new buff is enabled first, then reset to overCount when that
    /// exceeds 1, raising Add followed by Reset.
    /// </summary>
    public void AddOrUpdateBuff(int id, int level, int overCount) {
        if(!this.Actor.IsAlive) {
            return;
        }

        BuffManager manager = Singleton<BuffManager>.Instance;

        Buff findBuff = FindBuff(id);
        if (findBuff != null) {
        	findBuff.Reset(level, this, overCount);
            this.OnBuffChanged(findBuff, BuffUpdateType.Reset);
        } else {
            Buff buff = manager.CreateInstance(id);
            if (buff != null) {
                buff.Enable(level, this, this);
                this._buffList.Add(buff);
                this.OnBuffChanged(buff, BuffUpdateType.Add);

                if (overCount > 1) {
                    buff.Reset(level, this, overCount);
                    this.OnBuffChanged(buff, BuffUpdateType.Reset);
                }
            }
        }
    }

	/// <summary>
	/// Checks run in order: dead actors get nothing; a missing special state makes Ghost actors
	/// return, while others log a warning and continue without immunity checks; then the
	/// battle-type blocks; then immunity; then add, or reset with overCount 0.
	/// </summary>
	public void AddBuff(int id, int level, ActorAttackState caster) {
        if(!this.Actor.IsAlive) {
            return;
        }

        BuffManager manager = Singleton<BuffManager>.Instance;

		ActorSpecialState specialState = this.Actor.SpecialState;
		if (specialState == null) {
            if(this.Actor.MiscType != ActorMiscType.Ghost){
			    Debug.LogWarning("actorState is null" + this.Actor);
            }else{
                return;
            }
		}

        // The three ids in the BuffID config are refused while their LevelManager flags are set,
        // only in battle types where CanChangeCharacter is true; index 0 applies to every camp,
        // indices 1 and 2 per camp. The array is indexed only after canChange and the flag pass.
        bool canChange = CanChangeCharacter();
        int[] buffIDs = ShuluolingMgr.ReturnBuffIdConfig().BuffID;
        if (canChange && Singleton<LevelManager>.Instance.IsLingluoUsed && id == buffIDs[0])
        {
            return;
        }
        if (canChange && Singleton<LevelManager>.Instance.IsLingluoPlayerTwoUsed && this.Camp == Camp.Player && id == buffIDs[1])
        {
            return;
        }
        if (canChange && Singleton<LevelManager>.Instance.IsLingluoEnyTwoUsed && this.Camp == Camp.Enemy && id == buffIDs[1])
        {
            return;
        }
        if (canChange && Singleton<LevelManager>.Instance.IsLingluoPlayerEffect && this.Camp == Camp.Player && id == buffIDs[2])
        {
            return;
        }
        if (canChange && Singleton<LevelManager>.Instance.IsLingluoEnyEffect && this.Camp == Camp.Enemy && id == buffIDs[2])
        {
            return;
        }

        // Because && binds tighter than ||, the buff is refused when it is negative and
        // IsNegativeBuffEnable is set, or when IsImmuneControl reports this id, whether or not it
        // is negative.
        if(specialState != null && (manager.IsNegativeBuff(id) && specialState.IsNegativeBuffEnable || specialState.IsImmuneControl(id))) {
            if(Global.DEBUG) {
                Debug.Log(string.Format("actor:{0} 当前免疫负面buff，buff:{1} 无法生效", this.Actor.Id, id));
            }
            return;
        }

		Buff findBuff = FindBuff(id);
		if (findBuff != null) {
			// An existing buff is refreshed with the new level and caster instead of being stacked
			// as a second instance.
			findBuff.Reset(level, caster, 0);
			this.OnBuffChanged(findBuff, BuffUpdateType.Reset);
		} else {
			Buff buff = manager.CreateInstance(id);
			if (buff != null) {
				buff.Enable(level, caster, this);
				this._buffList.Add(buff);
				this.OnBuffChanged(buff, BuffUpdateType.Add);
			}
		}
	}

    /// <summary>
    /// True only for the SoulTrial and WorldBoos battle types.
    /// </summary>
    public bool CanChangeCharacter()
    {
        BattleSystemType battleSystemType = Singleton<GameManager>.Instance.Battle.CurBattleSystemType;
        return battleSystemType == BattleSystemType.SoulTrial || battleSystemType == BattleSystemType.WorldBoos;
    }

    /// <summary>
    /// Disables the buff, removes it, returns it to BuffManager and raises Remove; returns false
    /// when no buff with that id exists.
    /// </summary>
    public bool RemoveBuff(int id) {
        Buff buff = FindBuff(id);
        if (buff != null) {
            buff.Disable();
            this._buffList.Remove(buff);
            Singleton<BuffManager>.Instance.ReleaseInstance(buff);
            this.OnBuffChanged(buff, BuffUpdateType.Remove);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Raises Remove for each buff, then clears the list in one step; handlers must not change
    /// _buffList while the loop runs.
    /// </summary>
    private void ClearBuff() {
        BuffManager manager = Singleton<BuffManager>.Instance;
        for (int i = 0; i < this._buffList.Count; ++i) {
            Buff buff = this._buffList[i];
            buff.Disable();
            manager.ReleaseInstance(buff);
            this.OnBuffChanged(buff, BuffUpdateType.Remove);
        }

        this._buffList.Clear();
    }

    /// <summary>
    /// Removes only buffs whose Flag shares a bit with flag and that are CanBeImmune. The index
    /// advances only when a buff is kept, because RemoveAt shifts the next buff into the same
    /// index. For [A, B, A] with only A matching: A goes, B moves to 0 and is kept, then the A at
    /// index 1 goes.
    /// </summary>
    public void ClearBuff(BuffFlag flag) {
        BuffManager manager = Singleton<BuffManager>.Instance;
        int index = 0;
        while(index < this._buffList.Count) {
            Buff buff = this._buffList[index];
            if((buff.Flag & (int)flag) != 0 && buff.CanBeImmune) {
                buff.Disable();
                manager.ReleaseInstance(buff);
                this.OnBuffChanged(buff, BuffUpdateType.Remove);
                this._buffList.RemoveAt(index);
                if(Global.DEBUG) {
                    Debug.Log(string.Format("remove buff:{0} flag:{1}", buff.Id, buff.Flag));
                }
            }else {
                ++index;
            }
        }
    }

    /// <summary>
    /// Same search as FindBuff(BuffType), but logs a warning in debug builds when nothing matches;
    /// the first match wins.
    /// </summary>
    public Buff GetBuff(BuffType type) {
        for (int i = 0; i < this._buffList.Count; ++i) {
            Buff buff = this._buffList[i];
            if (buff.BaseType == type) {
                return buff;
            }
        }
        if (Global.DEBUG) {
            Debug.LogWarning(string.Format("Can't find buff:{0}", type));
        }
        return null;
    }

    /// <summary>
    /// Returns the first buff with this id. AddBuff and AddOrUpdateBuff reset existing ids rather
    /// than adding duplicates, so those paths keep one buff per id.
    /// </summary>
    public Buff FindBuff(int id) {
        for (int i = 0; i < this._buffList.Count; ++i) {
            Buff buff = this._buffList[i];
            if(buff.Id == id) {
                return buff;
            }
        }
        return null;
    }

    public Buff FindBuff(BuffType type) {
        for (int i = 0; i < this._buffList.Count; ++i) {
            Buff buff = this._buffList[i];
            if (buff.BaseType == type) {
                return buff;
            }
        }
        return null;
    }

    /// <summary>
    /// Single point that raises OnBuffChangedEvent for add, reset and remove.
    /// </summary>
    public void OnBuffChanged(Buff buff, BuffUpdateType type) {
        if(OnBuffChangedEvent != null) {
            OnBuffChangedEvent(buff, type);
        }
    }

    /// <summary>
    /// Keeps at most one passive skill per id. The new instance is not enabled here;
    /// InitPassiveSkills or EnableSkill does that.
    /// </summary>
    public void AddPassiveSkill(PassiveSkillConfig skillConfig) {
        PassiveSkill findSkill = FindPassiveSkill(skillConfig.id);
        if (findSkill != null) {
            if(Global.DEBUG) {
                Debug.LogWarning(string.Format("Passive skill {0} was already added", skillConfig.id));
            }
            return;
        }

        PassiveSkill passiveSkill = Singleton<PassiveSkillManager>.Instance.CreateInstance(skillConfig.id);
        if(passiveSkill != null) {
            passiveSkill.Level = skillConfig.level;
            this._passiveSkillList.Add(passiveSkill);
        }

    }

    /// <summary>
    /// Disables and removes the passive skill; returns false when the id is absent.
    /// </summary>
    public bool RemovePassiveSkill(int id) {
        PassiveSkill skill = FindPassiveSkill(id);
        if (skill != null) {
            skill.Disable();
            this._passiveSkillList.Remove(skill);
            return true;
        }

        return false;
    }

    private void ClearPassiveSkill() {
        for (int i = 0; i < this._passiveSkillList.Count; i++) {
            this._passiveSkillList[i].Disable();
        }
        this._passiveSkillList.Clear();
    }

    public PassiveSkill FindPassiveSkill(int id) {
        for (int i = 0; i < this._passiveSkillList.Count; ++i) {
            PassiveSkill skill = this._passiveSkillList[i];
            if (skill.Id == id) {
                return skill;
            }
        }
        return null;
    }

    /// <summary>
    /// True only when a passive skill with this id exists and reports IsTriggered.
    /// </summary>
    public bool IsTriggPassiveSkill(int id) {
        for (int i = 0; i < this._passiveSkillList.Count; i++) {
            PassiveSkill skill = this._passiveSkillList[i];
            if (skill.Id == id && skill.IsTriggered) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// intervalTime is the buff-clock gap since the last tick; a last tick at 3.0 and a current
    /// time of 3.1 give 0.1. Buffs get the absolute time and the gap, and skills get the current
    /// mana and cost ratio. The buff loop rereads Count on each pass, while the skill loop caches
    /// it.
    /// </summary>
    private void Tick() {
        float time = Singleton<TimeManager>.Instance.BuffFixedTime;
        float intervalTime = time - this._lastTickTime;
        for (int i = 0; i < this._buffList.Count; ++i) {
            Buff buff = this._buffList[i];
            buff.Tick(time, intervalTime);
        }

        float mana = this._actor.Mana;
        float ratio = this._actor.MpCostRatio;

        for (int i = 0, length = this._skillList.Count; i < length; ++i) {
            SkillInstance skill = this._skillList[i];
            skill.Tick(mana, ratio);
        }

        this._lastTickTime = time;
    }

    /// <summary>
    /// Trigger blocks only test whether a hit could land: they fail on invincible or dead actors,
    /// and on fallen actors unless the block can hit fallen targets. For other blocks, the actor's
    /// OnHurt runs first, and the base handler runs only if it succeeds.
    /// </summary>
    public override bool OnHurt(BaseAttackState attacker, bool isAttackForward, AttackBlock attackBlock, Vector3 hitPosition, Vector3 hurtPosition) {

        if(attackBlock.isTrigger){
            return !this._actor.IsInvincible && !this._actor.IsDead && !(this._actor.IsFallDown && !attackBlock.isFallDownHit);
        }

        bool isSuccess = this._actor.OnHurt(attacker, attackBlock);
        if (isSuccess) {
            isSuccess = base.OnHurt(attacker, isAttackForward, attackBlock, hitPosition, hurtPosition);
        }
        return isSuccess;
    }

    /// <summary>
    /// Same lookup as FindSkillIdBySlot, but logs a warning in debug builds when the result is 0.
    /// </summary>
    public int GetSkillIdBySlot(int slot) {
        int skillId = this.FindSkillIdBySlot(slot);
        if (Global.DEBUG && skillId == 0) {
            Debug.LogWarning(string.Format("Failed to find skill in slot: {0}", slot));
        }

        return skillId;
    }

    /// <summary>
    /// Returns the first skill whose Slot matches, or 0 when none does.
    /// </summary>
    public int FindSkillIdBySlot(int slot) {
        for (int i = 0; i < this._skillList.Count; ++i) {
            SkillInstance skill = this._skillList[i];
            if (skill.Slot == slot) {
                return skill.Id;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns 0 for an index outside the list instead of throwing.
    /// </summary>
    public int GetSkillIdByIndex(int index) {
        if (index < 0 || index >= this._skillList.Count) {
            return 0;
        }
        return this._skillList[index].Id;
    }

    /// <summary>
    /// Fails when a skill is active, the id is unknown, or the skill is not Ready. The failed event
    /// fires only for the not-Ready case and only when isSendFailedEvent is true.
    /// </summary>
    public bool CanCastSkill(int id, bool isSendFailedEvent = true) {
        if (this._activeSkill != null) {
            if(Global.DEBUG) {
                Debug.LogWarning(string.Format("Skill {0} is firing, skip fire skill {1}.", this._activeSkill.Id, id));
            }
            return false;
        }
        SkillInstance ins = this.FindSkill(id);
        if (ins == null) {
            return false;
        }

        SkillState skillState = ins.SkillState;
        bool isSuccess = (skillState == SkillState.Ready);
        if (!isSuccess && isSendFailedEvent) {
            if(this.OnCastSkillFailedEvent != null) {
                this.OnCastSkillFailedEvent(skillState);
            }
        }
        return isSuccess;
    }

    /// <summary>
    /// Linear search returning the first instance with this id, or null.
    /// </summary>
    public SkillInstance FindSkill(int id) {
        SkillInstance instance = null;
        for (int i = 0; i < this._skillList.Count; ++i) {
            if (this._skillList[i].Id == id) {
                instance = this._skillList[i];
                break;
            }
        }

        return instance;
    }

    public override SkillInstance GetSkill(int id) {
        SkillInstance instance = this.FindSkill(id);
        if (instance == null && Global.DEBUG) {
            Debug.LogWarning("Failed to find skill: " + id);
        }
        return instance;
    }

    /// <summary>
    /// Passes false so the failed event is not raised on this path. Mana cost is scaled by
    /// MpCostRatio: ManaCost 50 at ratio 0.8 subtracts 40. OnCastSkill receives mana after the
    /// deduction.
    /// </summary>
    public void CastSkill(int id) {
        if (!this.CanCastSkill(id, false)) {
            if (Global.DEBUG) {
                Debug.LogWarning("Failed to cast skill " + id);
            }
            return;
        }

        this._activeSkill = this.GetSkill(id);
        this._actor.Mana -= this._activeSkill.ManaCost * this._actor.MpCostRatio;
        // The tenacity added here is removed in FinishSkill using the same skill's value, so the
        // two calls must stay paired.
        this._actor.AddAdditionalTenacity(this._activeSkill.AdditionalTenacity);
        this._activeSkill.OnCastSkill(this._actor.Mana, this._actor.MpCostRatio);

        if (this.OnCastSkillEvent != null) {
            this.OnCastSkillEvent(id);
        }
    }

    /// <summary>
    /// Raises the phase event only when the index actually changes; repeating the current phase
    /// does nothing.
    /// </summary>
    public void UpdateSkillPhase(int index) {
        if (this._activeSkill == null) {
            if(Global.DEBUG) {
                Debug.LogWarning("Skill not cast!");
            }
            return;
        }

        if (this._curSkillPhase == index) {
            return;
        }

        this._curSkillPhase = index;
        if (this.OnSkillPhaseChangedEvent != null) {
            this.OnSkillPhaseChangedEvent(this._curSkillPhase);
        }
    }

    /// <summary>
    /// Clearing _activeSkill and the phase is what lets CanCastSkill accept the next cast; the
    /// tenacity added in CastSkill is removed first.
    /// </summary>
    public void FinishSkill() {
        if (this._activeSkill == null) {
            if(Global.DEBUG) {
                Debug.LogWarning("Skill not fired!");
            }
            return;
        }

        this._actor.RemoveAdditionalTenacity(this._activeSkill.AdditionalTenacity);
        this._activeSkill = null;
        this._curSkillPhase = 0;

        if (this.OnSkillFinishedEvent != null) {
            this.OnSkillFinishedEvent();
        }
    }
}
