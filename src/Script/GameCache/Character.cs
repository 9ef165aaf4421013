/*
 * Holds one of the player's characters and derives its skills, attributes and fight ability from
 * its synced info and the configs. UpdateInfo stores the info, rebuilds the Equipment list, loads
 * the active skills for the current stage and recomputes attributes; UpdateEquips replaces only
 * the equipment and recomputes attributes. UpdateAttributes sums each equipment's stage attributes
 * times its level and scales all but crit by the growth ratio. It then records the change against
 * the previous result and derives fight ability from the GlobalSetting factors. Extra attributes
 * are set once in the constructor from battle actor defaults.
 */
using System.Collections.Generic;

/// <summary>
/// 玩家的一个武将：同步来的武将信息(Info：武将 id、阶级、成长等级、装备)，是否已解锁，
/// 由配置算出的技能和属性：
/// 最终属性 = 各装备的进阶属性(装备进阶表) * 装备等级，再乘以武将的成长率(阶级与成长等级决定)，暴击直接相加；
/// 战力按全局设置的战力系数(GlobalSetting.FightAbilityFactor)由最终属性算出。
/// 每次重算都记下与上一次相比属性和战力的变化(AttributesDelta、FightAbilityDelta)。
/// </summary>
public class Character
{
    /// <summary>祈愿奖池(宝箱)的品质</summary>
    public enum CharacterQualityType
    {
        Copper,
        Nickel = Copper,
        Silver,
        Gold,
    }

    // 成长率(百分数)：基础 100%，每阶 +STAGE_GROWTH_RATIO%，每个成长等级 +LEVEL_GROWTH_RATIO%
    private const float BASE_GROWTH_RATIO = 100f;
    private const float STAGE_GROWTH_RATIO = 10f;
    private const float LEVEL_GROWTH_RATIO = 20f;

    private CharacterBaseInfo _info;
    private bool _isUnlocked;

    private List<Equipment> _equipmentList = new List<Equipment>();
    private List<Skill> _skillList = new List<Skill>();
    private List<PassiveSkillInfo> _passiveSkillList = new List<PassiveSkillInfo>();

    private CharacterAttributes _finalAttributes = new CharacterAttributes();
    private CharacterAttributes _finalAttributesWithTemporaryBuff = new CharacterAttributes();
    private CharacterAttributesExtras _finalAttributesExtras = new CharacterAttributesExtras();
    private CharacterAttributesMin _attributesDelta = new CharacterAttributesMin();
    private float _fightAbility;
    private float _fightAbilityDelta;

    public Character(CharacterBaseInfo info, bool isUnlocked)
    {
        // The extras do not depend on the info, so they are filled once. Since _fightAbility
        // starts at 0, the first FightAbilityDelta equals the whole fight ability.
        UpdateAttributesExtras();
        UpdateInfo(info, isUnlocked);
    }

    /// <summary>服务器发来的新信息(解锁、升阶)：按它重建装备，重算技能和属性</summary>
    public void UpdateInfo(CharacterBaseInfo info, bool isUnlocked)
    {
        _info = info;
        _isUnlocked = isUnlocked;

        _equipmentList.Clear();
        List<EquipInfo> equips = info.GetEquips();
        for (int i = 0; i < equips.Count; i++)
        {
            // Equipment objects are rebuilt from scratch on each update and receive the
            // character's growth level.
            _equipmentList.Add(new Equipment(equips[i], info.GrowthLevel));
        }

        // Skills depend only on stage, while attributes depend on equipment, stage and growth
        // level, so both are recomputed after the equipment list is rebuilt.
        UpdateSkills();
        UpdateAttributes();
    }

    public CharacterBaseInfo Info
    {
        get { return _info; }
    }

    public int CharId
    {
        get { return _info.CharId; }
    }

    public int Stage
    {
        get { return _info.StageLevel; }
    }

    public int GrowthLevel
    {
        get { return _info.GrowthLevel; }
    }

    public bool IsUnlocked
    {
        get { return _isUnlocked; }
    }

    public List<Equipment> EquipmentList
    {
        get { return _equipmentList; }
    }

    /// <summary>当前阶级的主动技能(武将进阶表)</summary>
    public List<Skill> SkillList
    {
        get { return _skillList; }
    }

    public List<PassiveSkillInfo> PassiveSkillList
    {
        get { return _passiveSkillList; }
    }

    public CharacterAttributes FinalAttributes
    {
        get { return _finalAttributes; }
    }

    /// <summary>
    /// 战斗用的最终属性：最终属性加上全局的限时BUFF。
    /// 限时BUFF的属性由全局BUFF管理(GameManager.BuffMgr)给出，它还没有写成，目前只有最终属性。
    /// </summary>
    public CharacterAttributes FinalAttributesWithTemporaryBuff
    {
        get
        {
            // The same instance is refilled from the final attributes on every read, so a caller
            // holding it sees it change.
            _finalAttributesWithTemporaryBuff.Set(_finalAttributes);
            return _finalAttributesWithTemporaryBuff;
        }
    }

    public CharacterAttributesExtras FinalAttributesExtras
    {
        get { return _finalAttributesExtras; }
    }

    /// <summary>最近一次重算属性时的变化</summary>
    public CharacterAttributesMin AttributesDelta
    {
        get { return _attributesDelta; }
    }

    public float FightAbility
    {
        get { return _fightAbility; }
    }

    /// <summary>最近一次重算属性时战力的变化</summary>
    public float FightAbilityDelta
    {
        get { return _fightAbilityDelta; }
    }

    /// <summary>装备变了(服务器发来的装备信息)：换上新的装备，重算属性</summary>
    public void UpdateEquips(List<EquipInfo> equips)
    {
        List<EquipInfo> infos = _info.GetEquips();
        // The info's equip list is cleared and refilled so Info stays in step with the new
        // equipment. Skills are not reloaded because the stage is unchanged.
        infos.Clear();
        infos.AddRange(equips);
        _equipmentList.Clear();
        for (int i = 0; i < infos.Count; i++)
        {
            _equipmentList.Add(new Equipment(infos[i], _info.GrowthLevel));
        }

        UpdateAttributes();
    }

    /// <summary>成长率(百分数)</summary>
    public static float GetGrowthRatio(int stage, int growthLevel)
    {
        // Example: stage 2 and growth level 3 give 100 + 2 * 10 + 3 * 20 = 180, which
        // UpdateAttributes turns into a factor of 1.8.
        return BASE_GROWTH_RATIO + stage * STAGE_GROWTH_RATIO + growthLevel * LEVEL_GROWTH_RATIO;
    }

    private void UpdateSkills()
    {
        _skillList.Clear();
        int configId = CharacterRankupConfig.GetConfigId(_info.CharId, _info.StageLevel);
        CharacterRankupConfig config = Singleton<ConfigManager>.Instance.CharacterStage.FindConfigById(configId);
        // A missing stage config or skill list leaves the character with no active skills.
        if (config == null || config.SkillList == null)
        {
            return;
        }

        int[] skillIds = config.SkillList;
        for (int i = 0; i < skillIds.Length; i++)
        {
            _skillList.Add(new Skill(skillIds[i], 0f));
        }
    }

    // 武将自身的额外属性：战斗角色的默认值
    private void UpdateAttributesExtras()
    {
        ActorBasicAttributes basic = new ActorBasicAttributes();
        _finalAttributesExtras.mpRecoverSpeed = basic.mpRecoverSpeed;
        _finalAttributesExtras.mpHurtRecover = basic.mpHurtRecover;
        _finalAttributesExtras.mpHitRecover = basic.mpHitRecover;
        _finalAttributesExtras.mpCostRatio = basic.mpCostRatio;
        _finalAttributesExtras.spRecoverSpeedPct = basic.spRecoverSpeedPct;
        _finalAttributesExtras.spDashCostPct = basic.spDashCostPct;
        _finalAttributesExtras.spDefenceCostPct = basic.spDefenceCostPct;
    }

    private void UpdateAttributes()
    {
        CharacterAttributes attributes = _finalAttributes;
        // The previous values are saved first because Clear wipes the same object that will hold
        // the new result.
        float preHp = attributes.hp;
        float preMp = attributes.mp;
        float preAtk = attributes.atk;
        float preDef = attributes.def;
        float preSta = attributes.sta;
        float preCrit = attributes.crit;
        float preFightAbility = _fightAbility;

        attributes.Clear();
        EquipmentRankupConfigs equipStageConfigs = Singleton<ConfigManager>.Instance.EquipStage;
        for (int i = 0; i < _equipmentList.Count; i++)
        {
            Equipment equipment = _equipmentList[i];
            EquipmentRankupConfig config = equipStageConfigs.FindConfigById(equipment.StageId);
            // Equipment whose stage config or attributes are missing adds nothing.
            if (config == null || config.Attributes == null)
            {
                continue;
            }
            CharacterAttributes equipAttributes = config.Attributes;
            int level = equipment.Level;
            // Example: two pieces each giving atk 5 per level, at levels 4 and 2, sum to 5 * 4 + 5
            // * 2 = 30 atk before growth.
            attributes.hp += equipAttributes.hp * level;
            attributes.mp += equipAttributes.mp * level;
            attributes.atk += equipAttributes.atk * level;
            attributes.def += equipAttributes.def * level;
            attributes.sta += equipAttributes.sta * level;
            // Crit is added once per piece and is scaled neither by level nor by growth.
            attributes.crit += equipAttributes.crit;
        }

        // A growth of 180 percent becomes 1.8, so the 30 atk above ends at 54.
        float growthRatio = GetGrowthRatio(_info.StageLevel, _info.GrowthLevel) * 0.01f;
        attributes.hp *= growthRatio;
        attributes.mp *= growthRatio;
        attributes.atk *= growthRatio;
        attributes.def *= growthRatio;
        attributes.sta *= growthRatio;

        // Each delta is the new value minus the value from the previous computation.
        _attributesDelta.hp = attributes.hp - preHp;
        _attributesDelta.mp = attributes.mp - preMp;
        _attributesDelta.atk = attributes.atk - preAtk;
        _attributesDelta.def = attributes.def - preDef;
        _attributesDelta.sta = attributes.sta - preSta;
        _attributesDelta.crit = attributes.crit - preCrit;

        // preFightAbility was read before the recomputation, so the delta is the change caused by
        // this update.
        _fightAbility = GetFightAbility(attributes);
        _fightAbilityDelta = _fightAbility - preFightAbility;
    }

    private static float GetFightAbility(CharacterAttributes attributes)
    {
        GlobalSetting gs = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);
        AttributeFightAbilityFactor factor = gs.FightAbilityFactor;
        // mp is not part of the fight ability, and crit only scales the atk term; for example,
        // crit 0.2 with factor.crit 0.5 raises that term by 10 percent.
        return attributes.atk * factor.atk * (1 + attributes.crit * factor.crit) + attributes.def * factor.def
            + attributes.hp * factor.hp + attributes.sta * factor.sta;
    }
}
