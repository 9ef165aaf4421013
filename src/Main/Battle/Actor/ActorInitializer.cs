/*
 * Builds an actor's basic and attack attributes for a battle, either from the battle manager's
 * per-character data or from monster config. It then initializes the sibling ActorBasicState, its
 * attack state and AI, and registers the actor with LevelManager. Init is the entry point, and
 * Start calls it with the inspector values only if nothing initialized the actor first. The player
 * or enemy camp chooses InitPlayer or InitEnemy, and several paths pass stats through the
 * ObscuredInt-based Encrypt helper. Skeleton forms rescale the stats and rebuild passive skills
 * before the attack state is set up. Renderer sorting orders are shifted on init and shifted back
 * on disable.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// The required ActorBasicState is fetched in Awake and receives every attribute set built here.
/// </summary>
[RequireComponent(typeof(ActorBasicState))]
public class ActorInitializer : MonoBehaviour
{
    public bool isPrototype;
    public Camp actorCamp;
    public ActorType actorType;
    public ActorMiscType actorMiscType;
    public ActorAIType actorAIType;
    public ActorBasicAttributes basic;
    public ActorAttackAttributes attack;
    public bool isFacingRight = true;

    private ActorBasicState _basicState;

    /// <summary>
    /// Offset that UpdateRendererSortingLayer adds to this actor's renderer sorting orders; zero
    /// means there is nothing to undo.
    /// </summary>
    private int _sortingOrderOffset;
    /// <summary>
    /// Set at the end of Init and InitForPreview so that Start does not run a second initialization
    /// over values already applied.
    /// </summary>
    private bool _isInitialized;

    #region Evaluate Members
    private int Id
    {
        get { return basic.id; }
        set { basic.id = value; }
    }

    private int Stage
    {
        get { return basic.stage; }
        set { basic.stage = value; }
    }
    #endregion

    private void Awake()
    {
        _basicState = GetComponent<ActorBasicState>();
    }

    private void Start()
    {
        // If Init or InitForPreview ran before Start, the inspector fields are not applied again.
        // InitForPreview returning early on a missing config leaves the flag false, so Start then
        // runs a full Init.
        if (!_isInitialized)
        {
            Init(actorCamp, actorType, Id, Stage, actorMiscType, isFacingRight);
        }
    }

    private void OnDisable()
    {
        // Removal from LevelManager is skipped when no instance exists; the sorting offset is
        // undone either way.
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            Singleton<LevelManager>.Instance.RemoveActor(_basicState);
        }
        ResetRendererSortingLayer();
    }

    /// <summary>
    /// 对属性加密
    /// </summary>
    public void EncryptBasicData()
    {
        // Reads the plain inspector fields and stores encrypted ints in the matching properties;
        // the int cast drops any fractional part.
        basic.Defence = ObscuredInt.Encrypt((int)basic.defence);
        basic.InitialHealth = ObscuredInt.Encrypt((int)basic.initialHealth);
        basic.MaxHealth = ObscuredInt.Encrypt((int)basic.maxHealth);
        basic.MaxMana = ObscuredInt.Encrypt((int)basic.maxMana);

        // Crit is scaled by 10000 before truncation, so 0.25 is stored as 2500.
        attack.AbilityCrit = ObscuredInt.Encrypt((int)(attack.abilityCrit * 10000));
        attack.Atk = ObscuredInt.Encrypt((int)attack.atk);
    }

    /// <summary>
    /// Reverses Encrypt: the float is cast back to the int it carries and decrypted.
    /// </summary>
    public static float Decrypt(float srcValue)
    {
        return ObscuredInt.Decrypt((int)srcValue);
    }

    public void Init(Camp camp, ActorType type, int id, int stage, ActorMiscType miscType = ActorMiscType.None, bool facingRight = true, Restrain restrain = Restrain.None, FormType formType = FormType.Entity)
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        BattleMgr battleMgr = Singleton<GameManager>.Instance.Battle;
        ActorSceneType sceneType = ActorSceneType.None;
        // Outside world-boss battles the battle always counts as started. In a world-boss battle
        // only a FinalBoss actor starts it and gets the WorldBoss scene type; any other actor sets
        // it back to false.
        if (battleMgr.CurBattleSystemType != BattleSystemType.WorldBoos)
        {
            levelMgr.IsBattleStart = true;
        }
        else
        {
            if (miscType == ActorMiscType.FinalBoss)
            {
                sceneType = ActorSceneType.WorldBoss;
                levelMgr.IsBattleStart = miscType == ActorMiscType.FinalBoss;
            }
            else
            {
                levelMgr.IsBattleStart = false;
            }
        }
     
        // These fields are stored before InitPlayer or InitEnemy runs, because both read Id and
        // actorMiscType from the fields rather than from parameters.
        Id = id;
        Stage = stage;
        actorType = type;
        actorCamp = camp;
        actorMiscType = miscType;
        isFacingRight = facingRight;

        //init basic
        if (actorCamp == Camp.Player)
            InitPlayer(type);
        else
            InitEnemy(type);
       
        // Facing is only applied when the basic state has an orienter.
        var orienter = _basicState.Orienter;
        if (orienter != null)
        {
            orienter.IsFacingRight = isFacingRight;
        }

        if(formType == FormType.Skeleton)
        {
            var attributeInfo = battleMgr.GetCharacterAttributeById(actorCamp, Id);
            var inheritRatio = battleMgr.GetSkeletonInheritRatio(attributeInfo);
            //灵骸属性单独计算
            basic.staticHp = 0;
            basic.maxStaticHp = 0;
            // Parent attributes are set from basic before the inherit ratios below are applied.
            // The debug log later reads them back as the values of the dead character.
            _basicState.SetParentAttributes(basic);
            // Ratios are in parts per 10000, so a def ratio of 5000 halves Defence before the
            // result goes through Encrypt. Stamina is scaled the same way but is not encrypted.
            basic.Defence = Encrypt(basic.Defence * inheritRatio.def * 0.0001f);
            basic.InitialHealth = Encrypt(basic.InitialHealth * inheritRatio.hp * 0.0001f);
            basic.MaxHealth = Encrypt(basic.MaxHealth * inheritRatio.hp * 0.0001f);
            basic.MaxMana = Encrypt(basic.MaxMana * inheritRatio.mp * 0.0001f);
            basic.maxStamina = basic.maxStamina * inheritRatio.sta * 0.0001f;
            basic.skeletonStage = attributeInfo.SkeletonStage;
            _basicState.SetAttributes(basic);
            // Skeleton actors always get the None scene type, whatever was chosen above.
            _basicState.Init(miscType, formType, ActorSceneType.None);

            // 技能
            var attackState = _basicState.Attack;
            // The passive list is rebuilt in this order: skeleton skills, then the camp's
            // soul-press skills, then its ShuLuo list; duplicates are not filtered.
            attack.passiveSkills.Clear();
            // attack is this component's attribute field, while attackState is the live state held
            // by ActorBasicState.
            attackState.SetParentAttributes(attack);
            var skillSet = attributeInfo.GetSkeletonSkill();
            for(int i = 0; i < skillSet.Count; i++)
            {
                var skill = skillSet[i];
                attack.passiveSkills.Add(new PassiveSkillConfig(skill.SkillId, skill.SkillLevel));
            }
            //魂契技能
            var soulPressSkill = actorCamp == Camp.Player?battleMgr.SelfSoulPressSkill:battleMgr.EnemySoulPressSkill;
            for(int i = 0; i < soulPressSkill.Count; i ++)
            {
                var skill = soulPressSkill[i];
                attack.passiveSkills.Add(new PassiveSkillConfig(skill.SkillId, skill.SkillLevel));
            }
            //蜀罗技能
            var shuluoSkillSet = actorCamp == Camp.Player ? battleMgr.PlayerShuLuoSkillList : battleMgr.EnemyShuLuoSkillList;
            for (int i = 0; i < shuluoSkillSet.Count; i++)
            {
                var skill = shuluoSkillSet[i];
                attack.passiveSkills.Add(new PassiveSkillConfig(skill.SkillId, skill.SkillLevel));
            }

            attack.Atk = Encrypt(attack.Atk * inheritRatio.atk * 0.0001f);
            // Unlike the other stats, the 0.0001 and 10000 factors cancel here, so AbilityCrit is
            // multiplied by the raw crit ratio before encryption.
            attack.AbilityCrit = Encrypt(attack.AbilityCrit * (inheritRatio.crit * 0.0001f) * 10000f);
            // Logging only; it reads values and changes nothing.
            if (Global.LOG)
            {
                //灵骸属性
                var campDesc = actorCamp == Camp.Player ? "玩家" : "敌人";
                var skillId = string.Empty;
                for(int i = 0; i < skillSet.Count; i++)
                {
                    var skill = skillSet[i];
                    skillId += skill.SkillId+ " ";
                }
                var time = Singleton<TimeManager>.Instance.SystemTime;
                Debug.Log(string.Format("{0}灵骸初始化属性;攻击:{1},防御:{2},生命:{3}/{4} ,耐力:{5},灵力:{6},暴击率:{7} 技能id:{8} time:{9}", campDesc, attack.Atk, basic.Defence, basic.InitialHealth, basic.MaxHealth, basic.maxStamina, basic.MaxMana, attack.AbilityCrit, skillId, time));
                //死亡角色属性
                var deathAttack = attackState.ParentAttributes;
                var deathBasic = _basicState.ParentAttributes;
                Debug.Log(string.Format("{0}灵骸对应的死亡角色属性;攻击:{1},防御:{2},生命:{3}/{4} ,耐力:{5},灵力:{6},暴击率:{7} time:{8}", campDesc, deathAttack.Atk, deathBasic.Defence, deathBasic.InitialHealth, deathBasic.MaxHealth, deathBasic.maxStamina, deathBasic.MaxMana, deathAttack.AbilityCrit, time));
            }
            attackState.SetAttributes(attack);
            attackState.Init(actorCamp, Restrain.None);
        }
        else
        {
            // Entity form: attributes go to the states without rescaling, and the restrain
            // argument reaches the attack state.
            _basicState.SetAttributes(basic);
            _basicState.Init(miscType, formType, sceneType);

            // This local named attack shadows the field, so this.attack is the attribute set and
            // attack is the state.
            ActorAttackState attack = _basicState.Attack;
            attack.SetAttributes(this.attack);
            attack.Init(actorCamp, restrain);
        }
        // init ai state
        _basicState.AIState.Init(actorAIType);

        // Sorting orders are shifted before the actor is registered with LevelManager.
        UpdateRendererSortingLayer();
        Singleton<LevelManager>.Instance.AddActor(_basicState);

        _isInitialized = true;
    }

    /// <summary>
    /// The float is truncated toward zero before encryption, so 123.7 is encrypted as 123 and -2.5
    /// as -2.
    /// </summary>
    public static float Encrypt(float srcValue)
    {
        return ObscuredInt.Encrypt((int)srcValue);
    }

    /// <summary>
    /// Encrypts the inspector values first, then builds a Player-camp, Entity-form actor with no
    /// passive skills and Basic AI, without registering with LevelManager or touching sorting
    /// layers. A missing character config returns after the encryption and the Id and Stage update,
    /// but before any state is initialized.
    /// </summary>
    public void InitForPreview(int id, int stage, List<Skill> skillList = null, int soulPressStage = 0)
    {
        EncryptBasicData();

        Id = id;
        Stage = stage;

        var characterConfigTable = Singleton<ConfigManager>.Instance.Character;
        CharacterConfig config = characterConfigTable.GetConfigById(Id);
        if (config == null)
        {
            return;
        }

        basic.growthLevel = 0;
        basic.prefabId = config.ResourceId;
        basic.soulPressStage = soulPressStage;

        // A null list keeps the serialized active skills.
        if (skillList != null)
        {
            this.attack.skills = skillList;
        }
        this.attack.passiveSkills.Clear();

        _basicState.SetAttributes(basic);
        _basicState.Init(ActorMiscType.None, FormType.Entity, ActorSceneType.None);

        ActorAttackState attack = _basicState.Attack;
        attack.SetAttributes(this.attack);
        attack.Init(Camp.Player);
        if (skillList != null)
        {
            // Each instance is initialized again with its own id, slot and tenacity and fixed
            // values for the other arguments.
            var skillInstList = attack.SkillList;
            for (int i = 0, length = skillInstList.Count; i < length; ++i)
            {
                SkillInstance skillInst = skillInstList[i];
                skillInst.Init(skillInst.Id, skillInst.Slot, 0.0f, 0.0f, 1.0f, skillInst.AdditionalTenacity);
            }
        }
        _basicState.AIState.Init(ActorAIType.Basic);

        _isInitialized = true;
    }

    private void InitPlayer(ActorType actorType)
    {
        // Ghost actors keep whatever attributes they were serialized with.
        if (actorMiscType == ActorMiscType.Ghost)
        {
            return;
        }
        // Characters use battle data only: if the battle manager has no entry for the id, basic
        // and attack keep their earlier values apart from prefabId.
        if (actorType == ActorType.Character)
        {
            var characterConfigTable = Singleton<ConfigManager>.Instance.Character;
            CharacterConfig config = characterConfigTable.GetConfigById(Id);
            if (config == null)
            {
                return;
            }
            basic.prefabId = config.ResourceId;

            BattleMgr battleMgr = Singleton<GameManager>.Instance.Battle;
            CharacterAttributeInfo attributeInfo = battleMgr.GetPlayerAttribute(Id);
            if (attributeInfo != null)
            {
                InitPlayer(attributeInfo, battleMgr.PlayerGlobalAttribute);
            }
        }
        else
        {
            var monsterConfigTable = Singleton<ConfigManager>.Instance.MonsterConfig;
            MonsterConfig config = monsterConfigTable.GetConfigById(Id);
            if (config == null)
            {
                return;
            }
            basic.prefabId = config.ResourceId;

            BattleMgr battleMgr = Singleton<GameManager>.Instance.Battle;
            // Monsters on the player side also look up player attribute data first and fall back
            // to their monster config only when there is none.
            CharacterAttributeInfo attributeInfo = battleMgr.GetPlayerAttribute(Id);
            if (attributeInfo != null)
            {
                InitPlayer(attributeInfo, battleMgr.PlayerGlobalAttribute);
            }
            else
            {
                if (Global.LOG)
                    Debug.Log(string.Format("Init player (Monster) {0} by config!", Id));
                InitEnemyByConfig(config);
            }
        }
    }

    /// <summary>
    /// Builds stats from the main player's stored character, its temporary buffs and the global
    /// temporary buff extras; a character missing from that store leaves everything unchanged.
    /// </summary>
    private void InitPlayerByCache(CharacterConfig config)
    {
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        Character character = mainPlayer.GetCharacterById(Id);
        if (character == null)
        {
            return;
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Init player {0} from local cache!", Id));
        }

        basic.stage = character.Stage;
        basic.growthLevel = character.GrowthLevel;

        basic.spRecoverInterval = config.SpRecoverInterval;
        basic.maxFloatingValue = config.FloatingValue;

        // 所有属性值已经乘以 10000
        GlobalBuffManager globalBuffMgr = Singleton<GameManager>.Instance.BuffMgr;

        CharacterAttributes finalAttributes = character.FinalAttributesWithTemporaryBuff;
        basic.Defence = Encrypt(finalAttributes.def);
        basic.InitialHealth = Encrypt(finalAttributes.hp);
        basic.MaxHealth = Encrypt(finalAttributes.hp);
        basic.MaxMana = Encrypt(finalAttributes.mp);
        basic.maxStamina = finalAttributes.sta;
        // Tough is in parts per 10000, so stamina 100 with Tough 5000 gives a tenacity of 50.
        basic.maxTenacity = basic.maxStamina * config.Tough * 0.0001f;

        // 乘以 10000
        CharacterAttributesExtras finalAttributesExtras = globalBuffMgr.TemporaryGlobalAttributesExtras;
        CharacterAttributesExtras characterAttributesExtras = character.FinalAttributesExtras;
        // Each extra is the character's own value plus the global temporary one.
        basic.mpRecoverSpeed = characterAttributesExtras.mpRecoverSpeed + finalAttributesExtras.mpRecoverSpeed;
        basic.mpHurtRecover = characterAttributesExtras.mpHurtRecover + finalAttributesExtras.mpHurtRecover;
        basic.mpHitRecover = characterAttributesExtras.mpHitRecover + finalAttributesExtras.mpHitRecover;
        basic.mpCostRatio = characterAttributesExtras.mpCostRatio + finalAttributesExtras.mpCostRatio;
        basic.spRecoverSpeedPct = characterAttributesExtras.spRecoverSpeedPct + finalAttributesExtras.spRecoverSpeedPct;
        basic.spDashCostPct = characterAttributesExtras.spDashCostPct + finalAttributesExtras.spDashCostPct;
        basic.spDefenceCostPct = characterAttributesExtras.spDefenceCostPct + finalAttributesExtras.spDefenceCostPct;
        basic.spCostRatio = 1.0f;

        basic.maxTenacity = basic.maxStamina * config.Tough * 0.0001f;
        basic.finalMitigationPct = 0f;
        basic.critResistance = 0f;

        attack.Atk = Encrypt(finalAttributes.atk);
        attack.AbilityCrit = Encrypt(finalAttributes.crit * 10000f);

        attack.finalDamagePct = 0f;

        //加载主角色技能
        List<Skill> skillList = character.SkillList;
        // Active skills are the character's list followed by the assist skills; passives come from
        // the character alone.
        attack.skills.Clear();
        attack.skills.AddRange(skillList);

        //加载助战技能
        AssistSkillMgr assistMgr = Singleton<GameManager>.Instance.Assist;
        attack.skills.AddRange(assistMgr.AssistSkills);

        attack.passiveSkills.Clear();
        List<PassiveSkillInfo> passiveSkillList = character.PassiveSkillList;
        for (int i = 0; i < passiveSkillList.Count; ++i)
        {
            PassiveSkillInfo skillInfo = passiveSkillList[i];
            attack.passiveSkills.Add(new PassiveSkillConfig(skillInfo.id, skillInfo.level));
        }
    }

    /// <summary>
    /// Copies values from attributeInfo as they are, without Encrypt, and turns ratio fields stored
    /// in parts per 10000 into fractions, so an SpCostRatio of 10000 becomes 1.0. Player and enemy
    /// setup both use it, and the camp's global attributes supply the final damage and mitigation
    /// factors.
    /// </summary>
    private void InitPlayer(CharacterAttributeInfo attributeInfo, GlobalBattleAttributeInfo globalAttributes)
    {
        if (Global.DEBUG)
        {
            // This only logs; a tenacity of zero or below is still applied.
            if (attributeInfo.MaxTenacity <= 0)
            {
                Debug.LogWarning(string.Format("Invalid actor {0} attributes, MaxTencity: {1}.", attributeInfo.CharacterId, attributeInfo.MaxTenacity));
            }
        }
        basic.stage = attributeInfo.Stage;
        basic.growthLevel = attributeInfo.GrowthLevel;

        basic.Defence = attributeInfo.Def;
        basic.InitialHealth = attributeInfo.Hp;
        basic.MaxHealth = attributeInfo.MaxHp;
        basic.MaxMana = attributeInfo.Mp;
        basic.maxStamina = attributeInfo.Sta;

        basic.staticHp = attributeInfo.StaticHp;
        basic.maxStaticHp = attributeInfo.MaxStaticHp;
        if (Global.LOG)
        {
            Debug.Log(string.Format("静血装初始化camp:{0} actorId:{1},init staticHp:{2} maxStaticHp:{3} ", actorCamp, attributeInfo.CharacterId, attributeInfo.StaticHp, attributeInfo.MaxStaticHp));

        }
        basic.maxTenacity = attributeInfo.MaxTenacity;
        basic.maxFloatingValue = attributeInfo.MaxFloatingValue;

        basic.mpRecoverSpeed = attributeInfo.MpRecoverSpeed;
        basic.mpHurtRecover = attributeInfo.MpHurtRecover;
        basic.mpHitRecover = attributeInfo.MpHitRecover;
        basic.mpCostRatio = attributeInfo.MpCostRatio * 0.0001f;
        basic.spRecoverSpeedPct = attributeInfo.SpRecoverSpeedPct * 0.0001f;
        basic.spRecoverInterval = attributeInfo.SpRecoverInterval;
        basic.spDashCostPct = attributeInfo.SpDashCostPct * 0.0001f;
        basic.spDefenceCostPct = attributeInfo.SpDefenceCostPct * 0.0001f;
        basic.spCostRatio = attributeInfo.SpCostRatio * 0.0001f;

        basic.maxTenacity = attributeInfo.MaxTenacity;
        basic.maxFloatingValue = attributeInfo.MaxFloatingValue;
        basic.finalMitigationPct = globalAttributes.FinalMitigationPct * 0.0001f;

        basic.soulPressStage = attributeInfo.SoulPressStage;
        basic.restrainInjuredRatio = attributeInfo.RestrainInjuredRatio * 0.0001f;
        basic.skeletonStage = attributeInfo.SkeletonStage;
        

        attack.Atk = attributeInfo.Atk;
        attack.AbilityCrit = attributeInfo.Crit;

        attack.FinalDamagePct = globalAttributes.FinalDamagePct * 0.0001f;

        var activeSkills = attributeInfo.GetActiveSkills();

        attack.skills.Clear();

        // Skill is a struct filled field by field, so each Add stores a copy, and reusing one
        // local does not alter entries already in the list.
        Skill skill;
        for (int i = 0; i < activeSkills.Count; i++)
        {
            SkillInfo skillInfo = activeSkills[i];
            skill.id = skillInfo.SkillId;
            skill.enhanceFactor = skillInfo.Enhance * 0.0001f;
            attack.skills.Add(skill);
        }

        //被动技能
        var passiveSkills = attributeInfo.GetPassiveSkills();
        attack.passiveSkills.Clear();
        for (int i = 0; i < passiveSkills.Count; ++i)
        {
            var fightSkillInfo = passiveSkills[i];
            attack.passiveSkills.Add(new PassiveSkillConfig(fightSkillInfo.SkillId, fightSkillInfo.SkillLevel));
        }
        //共鸣技能
        passiveSkills = attributeInfo.GetResonanceSkills();
        for (int i = 0; i < passiveSkills.Count; ++i)
        {
            var fightSkillInfo = passiveSkills[i];
            attack.passiveSkills.Add(new PassiveSkillConfig(fightSkillInfo.SkillId, fightSkillInfo.SkillLevel));
        }

        //魂契技能
        var battleMgr = Singleton<GameManager>.Instance.Battle;
        var soulPressSkill = actorCamp == Camp.Player ? battleMgr.SelfSoulPressSkill : battleMgr.EnemySoulPressSkill;
        for (int i = 0; i < soulPressSkill.Count; i++)
        {
            var fightSkillInfo = soulPressSkill[i];
            attack.passiveSkills.Add(new PassiveSkillConfig(fightSkillInfo.SkillId, fightSkillInfo.SkillLevel));
        }
        //蜀罗技能
        var shuluoSkillSet = actorCamp == Camp.Player ? battleMgr.PlayerShuLuoSkillList : battleMgr.EnemyShuLuoSkillList;
        for(int i = 0; i < shuluoSkillSet.Count; i++)
        {
            var fightSkillInfo = shuluoSkillSet[i];
            attack.passiveSkills.Add(new PassiveSkillConfig(fightSkillInfo.SkillId, fightSkillInfo.SkillLevel));
        }

        // Passive skill timing is offset by the battle manager's FightPassTime.
        attack.passiveSkillDelayOffset = battleMgr.FightPassTime;
    }

    /// <summary>
    /// Follows the same pattern as InitPlayer, using enemy data. Plain monsters with misc type None
    /// always use config, while other monster kinds try battle data first.
    /// </summary>
    private void InitEnemy(ActorType type)
    {
        if (actorMiscType == ActorMiscType.Ghost)
        {
            return;
        }
        if (type == ActorType.Character)
        {
            CharacterConfigs characterConfigTable = Singleton<ConfigManager>.Instance.Character;
            CharacterConfig config = characterConfigTable.GetConfigById(Id);
            if (config == null)
            {
                return;
            }
            basic.prefabId = config.ResourceId;

            BattleMgr battleMgr = Singleton<GameManager>.Instance.Battle;
            CharacterAttributeInfo attributeInfo = battleMgr.GetEnemyAttribute(Id);
            if (attributeInfo != null)
            {
                InitPlayer(attributeInfo, battleMgr.EnemyGlobalAttribute);
            }
        }
        else
        {
            var monsterConfigTable = Singleton<ConfigManager>.Instance.MonsterConfig;
            MonsterConfig config = monsterConfigTable.GetConfigById(Id);
            if (config == null)
            {
                return;
            }
            basic.prefabId = config.ResourceId;

            if (actorMiscType != ActorMiscType.None)
            {
                BattleMgr battleMgr = Singleton<GameManager>.Instance.Battle;
                var attributeInfo = battleMgr.GetEnemyAttribute(Id);
                if (attributeInfo != null)
                {
                    InitPlayer(attributeInfo, battleMgr.EnemyGlobalAttribute);
                }
                else
                {
                    if (Global.LOG)
                        Debug.Log(string.Format("Init boss {0} by config!", Id));
                    InitEnemyByConfig(config);
                }
            }
            else
            {
                InitEnemyByConfig(config);
            }
        }
    }

    /// <summary>
    /// Scales attack, health, defence and stamina by EnemyEnhanceFactor, while mana, crit and the
    /// recovery rates come from config unscaled. With a factor of 1.5 and Hp 1000, both
    /// InitialHealth and MaxHealth encrypt 1500.
    /// </summary>
    private void InitEnemyByConfig(MonsterConfig config)
    {
        float atk;
        float hp;

        BattleMgr battleMgr = Singleton<GameManager>.Instance.Battle;
        float factor = battleMgr.EnemyEnhanceFactor;
        atk = config.Atk * factor;
        hp = config.Hp * factor;
        basic.Defence = Encrypt(config.Def * factor);
        basic.maxStamina = config.Sta * factor;

        basic.InitialHealth = Encrypt(hp);
        basic.MaxHealth = Encrypt(hp);
        basic.MaxMana = Encrypt(config.Mp);

        // Tenacity follows the stamina value that was already scaled above.
        basic.maxTenacity = basic.maxStamina * config.Tough * 0.0001f;
        basic.maxFloatingValue = config.FloatingValue;

        basic.mpRecoverSpeed = config.MpRecoverSpeed;
        basic.mpHurtRecover = config.HurtMpRecover;

        //fixed.
        basic.mpHitRecover = 0f;
        basic.mpCostRatio = 1f;

        basic.spRecoverSpeedPct = config.SpRecoverSpeedPct * 0.0001f;
        basic.spRecoverInterval = config.SpRecoverInterval;
        basic.spDashCostPct = config.DashSpCostPct * 0.0001f;
        //fixed.
        basic.spDefenceCostPct = 1f;
        basic.spCostRatio = 1f;

        basic.finalMitigationPct = 0f;
        basic.critResistance = 0f;

        attack.Atk = Encrypt(atk);
        attack.AbilityCrit = Encrypt(config.Crit);

        attack.FinalDamagePct = 0f;

        attack.skills.Clear();
        Skill skill;
        // Set once before the loop, so every added copy carries an enhance factor of 0.
        skill.enhanceFactor = 0f;
        foreach (var id in config.SkillList)
        {
            skill.id = id;
            attack.skills.Add(skill);
        }

        attack.passiveSkills.Clear();
        PassiveSkillConfig[] passiveSkills = config.PassiveSkillList;
        foreach (var ps in passiveSkills)
        {
            attack.passiveSkills.Add(ps);
        }
    }

    /// <summary>
    /// Subtracts the offset only from renderers still on a camp layer, then clears it so that a
    /// second call does nothing.
    /// </summary>
    private void ResetRendererSortingLayer()
    {
        if (_sortingOrderOffset == 0)
        {
            return;
        }

        var rendererList = _basicState.RendererList;
        for (int i = 0; i < rendererList.Count; i++)
        {
            var renderer = rendererList[i];
            var layerName = renderer.sortingLayerName;
            if (layerName != "Player" && layerName != "Enemy")
            {
                continue;
            }
            renderer.sortingOrder -= _sortingOrderOffset;
        }
        _sortingOrderOffset = 0;
    }

    private void UpdateRendererSortingLayer()
    {
        var levelMgr = Singleton<LevelManager>.Instance;
        var camp = _basicState.Attack.Camp;
        var layerName = LevelManager.GetSortingLayerByCamp(camp);
        // The value returned by this first call becomes the offset added to each camp-layer
        // renderer, and LevelManager is then advanced by the highest original order. Example: with
        // offset 5 and orders 0 and 2, the renderers end at 5 and 7 and the second call passes 2.
        _sortingOrderOffset = levelMgr.AdvanceSortingOrder(camp, 1);
        var rendererList = _basicState.RendererList;
        int maxOrder = 0;
        for (int i = 0; i < rendererList.Count; i++)
        {
            var renderer = rendererList[i];
            var name = renderer.sortingLayerName;
            if (name != "Player" && name != "Enemy")
            {
                continue;
            }
            // Renderers on either camp layer move to this actor's camp layer, so
            // ResetRendererSortingLayer still finds them later.
            renderer.sortingLayerName = layerName;
            int order = renderer.sortingOrder;
            renderer.sortingOrder = order + _sortingOrderOffset;
            // maxOrder starts at 0, so negative orders never raise it.
            if (maxOrder < order)
            {
                maxOrder = order;
            }
        }
        levelMgr.AdvanceSortingOrder(camp, maxOrder);
    }
}
