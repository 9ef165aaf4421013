/*
 * Holds the pending battle's mode and both sides, so the preparation and result screens read one
 * shared state. Each ResetPrepareBattle overload overwrites the mode and the extra list, builds
 * the own side from MainPlayer's characters, sets the enemy side, and then raises
 * OnEnemyInfoChangedEvent. Afterwards, SetSelfFighter and UpdateSelfFighterPower change only the
 * own side; only the second of these raises an event. The first own fighter's power depends on
 * _systemType, so every overload stores the mode before building fighters.
 */
using System.Collections.Generic;

/// <summary>
/// 战斗准备：将要开打的战斗属于哪个玩法(SystemType)，己方和敌方的出战队伍(FighterGroup)，
/// 以及选择武将时各武将在这个玩法中的情况(剩余血量等，SelectCharacterExtra)。
/// 各玩法进入准备面板前调用 ResetPrepareBattle；准备面板和结算面板从这里读双方队伍。
/// 己方武将的阶级、成长等级、战力取自 MainPlayer 的武将，玩法支持辅助角色时第一个出战武将的战力再加上辅助角色的战力；
/// 怪物的战力按全局设置的战力系数由怪物表的属性算出。
/// </summary>
public class BattlePrepareMgr : GameSystem
{
    /// <summary>己方战力变化</summary>
    public event Callback OnSelfFightPowerChangeEvent;
    /// <summary>己方灵魂共鸣变化</summary>
    public event Callback OnSelfSoulResonanceChangeEvent;
    /// <summary>敌方信息变化，bool：是否特殊BOSS(先播出场再显示)</summary>
    public event Callback<bool> OnEnemyInfoChangedEvent;

    /// <summary>
    /// Invalid until a battle is prepared, and again after logout. GetSelfFighterPower reads it to
    /// decide whether the assist-character bonus applies.
    /// </summary>
    private BattleSystemType _systemType = BattleSystemType.Invalid;
    private FighterGroup _selfGroup = new FighterGroup(FighterGroupType.Self);
    private FighterGroup _enemyGroup = new FighterGroup(FighterGroupType.Enemy);
    /// <summary>
    /// Holds the caller's list itself, not a copy. Null means the mode tracks no per-character
    /// state.
    /// </summary>
    private List<CharacterExtra> _selectCharacterExtra = null;

    public BattleSystemType SystemType
    {
        get { return _systemType; }
    }

    public FighterGroup SelfGroup
    {
        get { return _selfGroup; }
    }

    public FighterGroup EnemyGroup
    {
        get { return _enemyGroup; }
    }

    /// <summary>己方(第一个)出战武将，没有时为 0</summary>
    public int SelfFighterId
    {
        get { return _selfGroup.FighterId; }
    }

    /// <summary>选择武将时各武将的额外情况，玩法没有时为 null</summary>
    public List<CharacterExtra> SelectCharacterExtra
    {
        get { return _selectCharacterExtra; }
    }

    public override void OnLogout()
    {
        _systemType = BattleSystemType.Invalid;
        _selectCharacterExtra = null;
        _selfGroup.Clear();
        _enemyGroup.Clear();
        // Soul resonance is cleared separately from the fighters, and only the own side's change
        // raises an event.
        _selfGroup.ClearSoulResonanceList();
        _enemyGroup.ClearSoulResonanceList();

        if (OnSelfSoulResonanceChangeEvent != null)
        {
            OnSelfSoulResonanceChangeEvent();
        }
    }

    /// <summary>己方带的灵魂共鸣换成 list</summary>
    public void SetSelfSoulResonanceList(List<SoulResonance> list)
    {
        _selfGroup.SetSoulResonanceList(list);
        if (OnSelfSoulResonanceChangeEvent != null)
        {
            OnSelfSoulResonanceChangeEvent();
        }
    }

    /// <summary>
    /// 单人出战，对手为怪物(命运、帮派活动)
    /// </summary>
    public void ResetPrepareBattle(BattleSystemType systemType, int selfCharId, int monsterId, List<CharacterExtra> selectCharacterExtra)
    {
        _systemType = systemType;
        _selectCharacterExtra = selectCharacterExtra;
        // Called after _systemType is set, because the first fighter's power depends on it.
        SetSelfFighter(selfCharId);

        FighterMin enemy = new FighterMin();
        // Monsters get stage 0 and growth 0. Their power comes from the monster table, or 0 if the
        // id is not found.
        enemy.Set(monsterId, 0, 0, GetMonsterFightPower(monsterId));
        _enemyGroup.SetFigherInfo(enemy);
        // Enemies in the single-fighter overloads never carry soul resonance.
        _enemyGroup.ClearSoulResonanceList();

        EnemyInfoChanged(false);
    }

    /// <summary>
    /// 单人出战，对手为其他玩家的武将(魂之试炼)
    /// </summary>
    public void ResetPrepareBattle(BattleSystemType systemType, int selfCharId, int enemyCharId, int enemyStage, int enemyGrowthLevel,
                                   float enemyFightPower, int enemyLevel, List<CharacterExtra> selectCharacterExtra, bool isSpecialBoss)
    {
        _systemType = systemType;
        _selectCharacterExtra = selectCharacterExtra;
        SetSelfFighter(selfCharId);

        FighterMin enemy = new FighterMin();
        enemy.Set(enemyCharId, enemyStage, enemyGrowthLevel, enemyFightPower);
        _enemyGroup.SetFigherInfo(enemy, enemyLevel);
        _enemyGroup.ClearSoulResonanceList();

        EnemyInfoChanged(isSpecialBoss);
    }

    /// <summary>
    /// 多人出战(巅峰竞技场)：己方出战的武将列表，对手的队伍
    /// </summary>
    public void ResetPrepareBattle(BattleSystemType systemType, List<int> selfCharacterList, FighterGroup enemyGroup, List<CharacterExtra> selectCharacterExtra)
    {
        _systemType = systemType;
        _selectCharacterExtra = selectCharacterExtra;

        // The own group is emptied and refilled in list order, and only index 0 gets the
        // assist-character bonus.
        _selfGroup.Clear();
        for (int i = 0; i < selfCharacterList.Count; i++)
        {
            _selfGroup.FighterList.Add(CreateSelfFighter(selfCharacterList[i], i == 0));
        }
        // 队伍用玩家的名字和等级；项目里没有魂骨的数据，魂骨阶级为 0
        PlayerBaseInfo playerInfo = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
        _selfGroup.SetFigherInfo(playerInfo.PlayerLevel, playerInfo.PlayerName, 0);

        // The field keeps its own group object and takes the enemy data through DeepClone, so
        // references obtained earlier from EnemyGroup still point to the current enemy.
        _enemyGroup.DeepClone(enemyGroup);

        EnemyInfoChanged(false);
    }

    /// <summary>
    /// 换己方出战武将(单人出战)
    /// </summary>
    public void SetSelfFighter(int charId)
    {
        // A non-positive id empties the own side instead of building a fighter. No event is raised
        // in either case.
        if (charId <= 0)
        {
            _selfGroup.Clear();
            return;
        }

        int playerLevel = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel;
        // Replaces the single fighter and always builds it as the first one, so it gets the assist
        // bonus where the mode allows it.
        _selfGroup.SetFigherInfo(CreateSelfFighter(charId, true), playerLevel);
    }

    /// <summary>
    /// 重算己方武将的战力(武将或辅助角色变化后)
    /// </summary>
    public void UpdateSelfFighterPower()
    {
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        List<FighterMin> fighterList = _selfGroup.FighterList;
        for (int i = 0; i < fighterList.Count; i++)
        {
            FighterMin fighter = fighterList[i];
            // A fighter whose id no longer maps to a character keeps its old power.
            Character character = mainPlayer.FindCharacterById(fighter.Id);
            if (character != null)
            {
                // Index 0 is recomputed with the assist bonus, so a change of assist character is
                // picked up here.
                fighter.FighterPower = GetSelfFighterPower(character, i == 0);
                fighterList[i] = fighter;
            }
        }

        if (OnSelfFightPowerChangeEvent != null)
        {
            OnSelfFightPowerChangeEvent();
        }
    }

    /// <summary>
    /// 当前出战武将是否满血(剩余血量取自 SelectCharacterExtra，没有记录的武将为满血)
    /// </summary>
    public bool IsCurrentCharacterHPFull()
    {
        // Without an extra list the mode tracks no damage, so the fighter counts as full.
        if (_selectCharacterExtra == null)
        {
            return true;
        }

        int charId = SelfFighterId;
        for (int i = 0; i < _selectCharacterExtra.Count; i++)
        {
            CharacterExtra extra = _selectCharacterExtra[i];
            if (extra.charId == charId)
            {
                // Full means hp is at least 1; for example, 0.75 returns false. The first entry
                // that matches decides.
                return extra.hp >= 1f;
            }
        }
        // A current fighter with no entry in the list also counts as full.
        return true;
    }

    private FighterMin CreateSelfFighter(int charId, bool isFirst)
    {
        FighterMin fighter = new FighterMin();
        Character character = Singleton<GameManager>.Instance.MainPlayer.FindCharacterById(charId);
        if (character != null)
        {
            fighter.Set(charId, character.Stage, character.GrowthLevel, GetSelfFighterPower(character, isFirst));
        }
        else
        {
            // An unknown id still produces a fighter, set from the id alone, so the slot is kept.
            fighter.Set(charId);
        }
        return fighter;
    }

    // 己方武将战力；辅助角色的战力只加在第一个出战武将上，队伍战力里算一次
    private float GetSelfFighterPower(Character character, bool isFirst)
    {
        float power = character.FightAbility;
        if (isFirst)
        {
            // Assist power is added only when the mode's global config exists and its
            // SupportCharacter is 1. For example, 1000 own power plus 300 assist power gives the
            // first fighter 1300, while the other fighters keep their own power.
            SystemGlobalConfig config = SystemGlobalConfigs.GetSystemGlobalConfig(_systemType);
            if (config != null && config.SupportCharacter == 1)
            {
                power += Singleton<GameManager>.Instance.AssistCharacterMgr.GetAssistFightCharacterPower(_systemType);
            }
        }
        return power;
    }

    // 怪物战力：怪物表的属性按战力系数计算，与武将战力的算法相同
    private static float GetMonsterFightPower(int monsterId)
    {
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        MonsterConfig config = configMgr.MonsterConfig.GetConfigById(monsterId);
        if (config == null)
        {
            return 0f;
        }

        GlobalSetting gs = configMgr.GlobalSetting.GetConfigById(1);
        AttributeFightAbilityFactor factor = gs.FightAbilityFactor;
        // Crit scales the attack term by multiplication. For example, Atk 100 with factor.atk 2,
        // and Crit 0.5 with factor.crit 1, gives 100 * 2 * 1.5 = 300. The Def, Hp and Sta terms,
        // each times its factor, are then added.
        return config.Atk * factor.atk * (1 + config.Crit * factor.crit) + config.Def * factor.def
            + config.Hp * factor.hp + config.Sta * factor.sta;
    }

    /// <summary>
    /// The only place that raises the enemy event. Each ResetPrepareBattle overload calls it last,
    /// after both groups are set.
    /// </summary>
    private void EnemyInfoChanged(bool isSpecialBoss)
    {
        if (OnEnemyInfoChangedEvent != null)
        {
            OnEnemyInfoChangedEvent(isSpecialBoss);
        }
    }
}
