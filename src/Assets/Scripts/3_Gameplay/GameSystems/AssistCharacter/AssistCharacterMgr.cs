/*
 * Keeps two candidate lists of characters that can assist in battle, and the chosen assist
 * fighters for each battle system. One list holds the player's own characters whose support soul
 * ability is present. The other holds gang members' support characters within the level cap.
 * Handlers subscribed in the constructor rebuild or patch these lists on events from the soul
 * ability, player, gang and battle managers, and announce each change through
 * OnAssitCharacterListChangeEvent or OnAssitFightCharacterChangeEvent. The player's own chosen
 * fighters are stored per player id in a local JSON text file: Init loads it, the first self-list
 * rebuild for a player restores them, and Save writes them back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// 系统辅助角色
/// 包含:
/// 自身:已激活辅助技能的角色
/// 公会成员:设置为支援且等级符合要求的角色
/// </summary>
	
public class AssistCharacterMgr : GameSystem
{
    /// <summary>
    /// Every subscription made here is removed one for one in Destroy. A handler added here needs a
    /// matching removal there, or the publisher keeps calling this instance after Destroy.
    /// </summary>
    public AssistCharacterMgr()
    {
        _assistCharacterListDic = new Dictionary<AssistCharacterGroup, List<AssistCharacter>>();
        _assistFightCharacterDic = new Dictionary<BattleSystemType, SystemAssistFightCharacter>();

        GameManager gameManager = Singleton<GameManager>.Instance;
        // SoulAbilityInitFinishEvent drives the full rebuild of the self list, which is also where
        // cached fighter choices are restored through InitAssistFightCharacter.
        gameManager.SoulAbilityMgr.SoulAbilityInitFinishEvent += OnUpdateSelfAssistList;
        gameManager.SoulAbilityMgr.OnSoulAbilityChangeEvent += OnSelfSoulAbilityChange;
        // Player attribute changes only matter for the Gang attribute; OnPlayerAttributeChange
        // ignores the rest.
        gameManager.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChange;

        gameManager.GangMgr.OnSupportCharacterInfoChangedEvent += OnUpdateGangAssistList;
        gameManager.GangMgr.OnSingleSupportCharacterChangedEvent += OnUpdateGangMemberAssist;
        gameManager.GangMgr.OnQuitGangEvent += OnQuitGang;
        gameManager.GangMgr.OnSelfInfoChangedEvent += OnGangSelfInfoChange;

        #region 战斗对应的Mgr监听当前战斗系统出战角色改变的事件
        // Each battle system's manager reports its own fighter change, and the matching handler
        // ignores it unless that system is _curSystemType.
        gameManager.Mission.OnFightingCharacterChangedEvent += OnMissionFightCharacterChange;
        gameManager.GangActivityMgr.OnFightCharacterChangeEvent += OnGangActivityFightCharacterChanged;
        gameManager.DestinyMgr.OnFightCharacterChangeEvent += OnDestinyFightCharacterChange;
        gameManager.MemoryRoadMgr.FightCharacterChangedEvent += OnMemoryRoadFightCharacterChanged;
        gameManager.UnlimitMgr.FightCharacterChangedEvent += OnUnlimitFightCharacterChanged;
        gameManager.AdvanceTrialMgr.FightCharacterChangedEvent += OnAdvanceTrialFightCharacterChanged;
        #endregion
        gameManager.MainPlayer.OnCharacterAttributeChangedEvent += UpdateSelfCharacterAttribute;
        gameManager.Battle.OnBattleStartEvent += OnBattleStart;
    }

	public override void Init()
	{
        // Must run before Save and before the first self-list rebuild, since both use
        // _assistFightCharacterCacheDic, which only LoadLocalCache assigns.
        LoadLocalCache();
	}

    public override void OnLogin(bool isInit)
    {
        // Only an initial login resets state; a non-initial call keeps the current lists and
        // selections.
        if (isInit == false)
        {
            return;
        }
        _assistCharacterListDic.Clear();
        _assistFightCharacterDic.Clear();
        // Nulling the bound entry makes the next InitAssistFightCharacter look up the cache again,
        // so choices are restored for whichever player logs in.
        _assistFightCharacterCache = null;
        _hasUsedAssistCharacter = false;
    }

    public override void OnStart(bool isInit)
    {
        if (isInit == false)
        {
            return;
        }
        // Mission is the starting system. Assigning the field directly skips the fighter refresh
        // and re-sort that the CurSystemType setter performs.
        _curSystemType = BattleSystemType.Mission;
    }

    public override void Save()
    {
        // Null means LoadLocalCache never ran, so there is no table to write.
        if (_assistFightCharacterCacheDic == null)
        {
            return;
        }
        // Copies the live self fighter selections into the current player's entry first, so the
        // serialized table holds them alongside entries for other player ids loaded from the file.
        CacheCurAssistFighterCharacter();
        string jsonText = Newtonsoft.Json.JsonConvert.SerializeObject(_assistFightCharacterCacheDic);
        ResourceManager.SaveTextFile(CacheName, jsonText);
    }

	public override void Destroy()
	{
        GameManager gameManager = Singleton<GameManager>.Instance;

        //防止程序关闭时顺序, gamemanager已经销毁 而其他mgr还在
        if(gameManager == null)
        {
            return;
        }
        gameManager.SoulAbilityMgr.SoulAbilityInitFinishEvent -= OnUpdateSelfAssistList;
        gameManager.SoulAbilityMgr.OnSoulAbilityChangeEvent -= OnSelfSoulAbilityChange;
        gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChange;

        gameManager.GangMgr.OnSupportCharacterInfoChangedEvent -= OnUpdateGangAssistList;
        gameManager.GangMgr.OnSingleSupportCharacterChangedEvent -= OnUpdateGangMemberAssist;
        gameManager.GangMgr.OnQuitGangEvent -= OnQuitGang;
        gameManager.GangMgr.OnSelfInfoChangedEvent -= OnGangSelfInfoChange;

        #region 战斗对应的Mgr监听当前战斗系统出战角色改变的事件
        gameManager.Mission.OnFightingCharacterChangedEvent -= OnMissionFightCharacterChange;
        gameManager.GangActivityMgr.OnFightCharacterChangeEvent -= OnGangActivityFightCharacterChanged;
        gameManager.DestinyMgr.OnFightCharacterChangeEvent -= OnDestinyFightCharacterChange;
        gameManager.MemoryRoadMgr.FightCharacterChangedEvent -= OnMemoryRoadFightCharacterChanged;
        gameManager.UnlimitMgr.FightCharacterChangedEvent -= OnUnlimitFightCharacterChanged;
        gameManager.AdvanceTrialMgr.FightCharacterChangedEvent -= OnAdvanceTrialFightCharacterChanged;
        #endregion
        gameManager.MainPlayer.OnCharacterAttributeChangedEvent -= UpdateSelfCharacterAttribute;
        gameManager.Battle.OnBattleStartEvent -= OnBattleStart;
    }

    /// <summary>
    /// Sets the flag read through HasUsedAssistChracter. It is true when the current system's
    /// fighters include at least one character owned by another player, false otherwise, whatever
    /// isSuccess is.
    /// </summary>
    private void OnBattleStart(bool isSuccess)
    {
        // 当当前使用了支援角色的时候 表示此次战斗是可以获得一次每日的支援角色打赏
        List<long> _gangFighterList = GetGangAssistFightCharacter();
        if(_gangFighterList.Count > 0)
        {
            _hasUsedAssistCharacter = true;
        }
        else
        {
            _hasUsedAssistCharacter = false;
        }
    }

    void CacheCurAssistFighterCharacter()
    {
        // Null before the first self-list rebuild after login, when there is no player entry to
        // write into yet.
        if (_assistFightCharacterCache == null)
        {
            return;
        }

        Dictionary<BattleSystemType, List<int>> cacheFighterDic = _assistFightCharacterCache.assistFightCharacterDic;   
        // Rebuilt from scratch so systems whose selections were emptied do not keep stale ids.
        cacheFighterDic.Clear();

        long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        foreach (BattleSystemType systemType in _assistFightCharacterDic.Keys)
        {
            List<int> cacheAssistCharList = new List<int>();

            List<AssistCharacter> assistList = _assistFightCharacterDic[systemType].FighterList;
            for (int i = 0; i < assistList.Count; i++)
            {
                // Only the player's own characters are stored, by character id. Gang members'
                // characters are not cached and are not restored after a restart.
                if (assistList[i].PlayerId == playerId)
                {
                    cacheAssistCharList.Add(assistList[i].CharacterId);
                }
            }

            cacheFighterDic.Add(systemType, cacheAssistCharList);
        }
    }

    void LoadLocalCache()
    {
        string cacheText = ResourceManager.LoadTextFile(CacheName, ".txt", true);
        // A missing or empty file starts an empty table keyed by player id.
        if (string.IsNullOrEmpty(cacheText))
        {
            _assistFightCharacterCacheDic = new Dictionary<long, CacheAssistFightCharacter>();
        }
        else
        {
            // The deserialized table is used as is; each key is a player id and each value holds
            // that player's per-system character id lists.
            _assistFightCharacterCacheDic = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<long, CacheAssistFightCharacter>>(cacheText);
        }
    }

	#region 监听魂能改变事件, 刷新本身可以辅助的角色
	/// <summary>
	/// Rebuilds the self list from scratch. Each unlocked character whose configured
	/// SupportAbilityId is found by SoulAbilityMgr becomes a SelfAssistCharacter; cached fighters
	/// are then restored and the list change event is raised.
	/// </summary>
	void OnUpdateSelfAssistList()
	{
        List<AssistCharacter> selfAssitList = null;
        if (!_assistCharacterListDic.TryGetValue(AssistCharacterGroup.SelfCharacter, out selfAssitList))
        {
            selfAssitList = new List<AssistCharacter>();
            _assistCharacterListDic.Add(AssistCharacterGroup.SelfCharacter, selfAssitList);

        }
        // The same list instance is kept and cleared, so references returned by
        // GetAssistCharacterList see the rebuilt contents.
        selfAssitList.Clear();

        GameManager gameManager = Singleton<GameManager>.Instance;
        List<Character> characterList = gameManager.MainPlayer.CharacterList;
        for (int i = 0; i < characterList.Count; i++)
        {
            Character character = characterList[i];

            if (character.IsUnlocked==false )
            {
                continue;
            }
            CharacterConfig characterConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(character.Info.CharId);

            if (gameManager.SoulAbilityMgr.FindSoulAbilityInfo(character.Info.CharId, characterConfig.SupportAbilityId)
                != null)
            {
                selfAssitList.Add(new SelfAssistCharacter(character.Info.CharId));
            }
        }
        // Runs after the self list is filled, because the restore matches cached character ids
        // against this list.
        InitAssistFightCharacter();
        OnAssistCharacterListChange(AssistCharacterGroup.SelfCharacter);
	}

    /// <summary>
    /// Binds _assistFightCharacterCache to the current player's entry and, on first binding,
    /// refills each cached system's fighter list from the self list. It returns early when already
    /// bound to this player id, so later rebuilds do not overwrite selections made since.
    /// </summary>
    void InitAssistFightCharacter()
    {
        long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        if (_assistFightCharacterCache != null
            && _assistFightCharacterCache.playerId == playerId)
        {
            return;
        }
        // A player with no saved entry gets a new empty one added to the table, so Save writes it
        // later; there is nothing to restore.
        if (!_assistFightCharacterCacheDic.TryGetValue(playerId, out _assistFightCharacterCache))
        {
            _assistFightCharacterCache = new CacheAssistFightCharacter();
            _assistFightCharacterCache.playerId = playerId;
            _assistFightCharacterCacheDic.Add(playerId, _assistFightCharacterCache);
            return;
        }

        List<AssistCharacter> selfAssitList = null;
        if (!_assistCharacterListDic.TryGetValue(AssistCharacterGroup.SelfCharacter, out selfAssitList))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("SelfAssistCharacterlist not exist");
            }
            return;
        }
        Dictionary<BattleSystemType, List<int>> cacheAssistFightCharDic = _assistFightCharacterCache.assistFightCharacterDic;
        // Each cached system's fighter list is cleared and refilled with self entries whose
        // character id is in the cached id list, and ids no longer in the self list are dropped.
        // Example: cached ids 3 and 7 for Mission with only 7 in the self list restores just
        // character 7.
        foreach (BattleSystemType systemType in cacheAssistFightCharDic.Keys)
        {
            SystemAssistFightCharacter assistFightChar = ForceGetAssistFightCharacter(systemType);
            assistFightChar.ClearFighterList();

            List<int> assistFightCharIdList = cacheAssistFightCharDic[systemType];
            for (int i = 0; i < assistFightCharIdList.Count; i++)
            {
                for (int list = 0; list < selfAssitList.Count; list++)
                {
                    if (selfAssitList[list].CharacterId == assistFightCharIdList[i])
                    {
                        assistFightChar.AddCharacter(selfAssitList[list]);
                    }
                }
            }
        }
        // Recomputes selection states and order of both candidate lists for the current system now
        // that fighters are restored.
        SortAssistCharacterList();
    }
	/// <summary>
	/// Adds one character when a soul ability becomes active, instead of running a full rebuild. A
	/// character already in the self list causes an early return with no event; otherwise it is
	/// added only if GetSoulAbilityInfo now returns its configured support ability. The list change
	/// event is raised even when nothing was added.
	/// </summary>
	void OnSelfSoulAbilityChange(int characterId, int soulAbilityId, SoulAbilityChange type)
	{
        if (type != SoulAbilityChange.Active)
        {
            //当技能被Remove或Delete时，不发改变事件，因为技能被移除表示无法使用，也不影响列表
            return;
        }
        //得到自身辅助列表, 通过角色id判断角色是否已经在名单里
        List<AssistCharacter> selfAssitList = null;
        if (_assistCharacterListDic.TryGetValue(AssistCharacterGroup.SelfCharacter, out selfAssitList))
        {
            for (int list = 0; list < selfAssitList.Count; list++)
            {
                if (selfAssitList[list].CharacterId == characterId)
                {
                    return;
                }
            }

        }
        else
        {
            selfAssitList = new List<AssistCharacter>();
            _assistCharacterListDic.Add(AssistCharacterGroup.SelfCharacter, selfAssitList);
        }

        CharacterConfig characterConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(characterId);
        if (Singleton<GameManager>.Instance.SoulAbilityMgr.GetSoulAbilityInfo(characterId, characterConfig.SupportAbilityId)
            != null)
        {
            selfAssitList.Add(new SelfAssistCharacter(characterId));    
        }
        OnAssistCharacterListChange(AssistCharacterGroup.SelfCharacter);
	}

    #region 人物数值请求更新后, 会引起buffer等随人物7属性变化的数值de变化, 需要更新 本身可以辅助的角色
    /// <summary>
    /// Refreshes the cached attributes of self entries matching the changed character. The event is
    /// raised whenever the self list exists, even if no entry matched.
    /// </summary>
    void UpdateSelfCharacterAttribute(Character character, int changeType)
    {
        List<AssistCharacter> assistList = null;
        if (_assistCharacterListDic.TryGetValue(AssistCharacterGroup.SelfCharacter, out assistList))
        {
            for (int i = 0; i < assistList.Count; i++)
            {
                if (assistList[i].CharacterId == character.Info.CharId)
                {
                    assistList[i].UpdateAttribute();
                }
            }
            OnAssistCharacterListChange(AssistCharacterGroup.SelfCharacter);
        }
    }
    #endregion
	#endregion

    #region 公会辅助
    /// <summary>
    /// Rebuilds the gang list, then has the current system's fighter set filter its gang fighters.
    /// The fighter change event is raised only when FilterGangAssistFightCharacter returns true.
    /// </summary>
    void OnGangSelfInfoChange()
    {
        OnUpdateGangAssistList();

        SystemAssistFightCharacter fightGangCharList = GetAssistFightCharacter(_curSystemType);
        if (fightGangCharList==null)
        {
            return;
        }
        if (fightGangCharList.FilterGangAssistFightCharacter())
        {
            OnAssistFightCharacterChange(_curSystemType);
        }
    }
    /// <summary>
    /// Leaving the gang empties the gang candidate list and then applies the same gang-fighter
    /// filtering as OnGangSelfInfoChange. Nothing happens if the gang list was never built.
    /// </summary>
    void OnQuitGang(long gangId)
    {
        List<AssistCharacter> assistList = null;
        if (!_assistCharacterListDic.TryGetValue(AssistCharacterGroup.GangCharacter,out assistList))
        {
            return;
        }
        assistList.Clear();
        OnAssistCharacterListChange(AssistCharacterGroup.GangCharacter);

        SystemAssistFightCharacter fightGangCharList = GetAssistFightCharacter(_curSystemType);
        if (fightGangCharList == null)
        {
            return;
        }
        if (fightGangCharList.FilterGangAssistFightCharacter())
        {
            OnAssistFightCharacterChange(_curSystemType);
        }
    }
    void OnPlayerAttributeChange(PlayerAttributeType type, int value)
    {
        // Rebuild only on a Gang attribute change while the player is in a gang.
        if (type!=PlayerAttributeType.Gang || !Singleton<GameManager>.Instance.GangMgr.HasGang)
        {
            return;
        }

        OnUpdateGangAssistList();
    }
    /// <summary>
    /// Full rebuild of the gang candidate list from GangMgr.SupportCharacterList, reusing the same
    /// list instance.
    /// </summary>
    void OnUpdateGangAssistList()
    {
        List<AssistCharacter> assistList = null;
        if (!_assistCharacterListDic.TryGetValue(AssistCharacterGroup.GangCharacter, out assistList))
        {
            assistList = new List<AssistCharacter>();
            _assistCharacterListDic.Add(AssistCharacterGroup.GangCharacter, assistList);

        }
        assistList.Clear();

        GameManager gameManager = Singleton<GameManager>.Instance;
        List<GangSupportCharacterInfo> gangSupportList = gameManager.GangMgr.SupportCharacterList;

        PlayerBaseInfo playerInfo = gameManager.MainPlayer.PlayerInfo;
        int playerLevel = playerInfo.PlayerLevel;
        long playerId = playerInfo.PlayerId;
        GangSetting setting = Singleton<ConfigManager>.Instance.GangSetting;
        for (int i = 0; i < gangSupportList.Count; i++)
        {
            GangSupportCharacterInfo info = gangSupportList[i];
            // Support entries with no matching member info are skipped.
            GangMemberInfo gangMemberInfo = gameManager.GangMgr.GetGangMemberInfoByPlayerID(info.PlayerId);
            if(gangMemberInfo == null)
            {
                continue;
            }
            int memberLevel = gangMemberInfo.Level;
            // Excludes the player's own support character, players reported by
            // IsUsedSupportPlayer, and members above the level cap. Example: player level 30 with
            // SupportLevelSet 5 gives a cap of 35, so a level 36 member is skipped and a level 35
            // one is kept.
            if (info.PlayerId == playerId || 
                gameManager.GangMgr.IsUsedSupportPlayer(info.PlayerId) || 
                memberLevel > playerLevel + setting.SupportLevelSet)
            {
                continue;
            }
            
            assistList.Add(new GangAssistCharacter(info.PlayerId, info.BaseInfo.CharacterId));
        }

        OnAssistCharacterListChange(AssistCharacterGroup.GangCharacter);
    }
    /// <summary>
    /// Applies a single gang support change. Changes for the player's own id are ignored, as are
    /// changes arriving before the gang list exists.
    /// </summary>
    void OnUpdateGangMemberAssist(SupportCharacterChangeType type, long playerId)
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        PlayerBaseInfo mainPlayerInfo = gameManager.MainPlayer.PlayerInfo;
        if (mainPlayerInfo.PlayerId == playerId)
        {
            return;
        }

        List<AssistCharacter> assistList = null;
        if (!_assistCharacterListDic.TryGetValue(AssistCharacterGroup.GangCharacter, out assistList))
        {
            return;
        }

        int ownerLevel = mainPlayerInfo.PlayerLevel;
        GangSupportCharacterInfo supportCharacterInfo = gameManager.GangMgr.GetGangSupportCharacterInfo(playerId);
        GangMemberInfo gangMemberInfo = gameManager.GangMgr.GetGangMemberInfoByPlayerID(playerId);
        GangSetting setting = Singleton<ConfigManager>.Instance.GangSetting;
        // Add applies the same used-player and level-cap filters as the full rebuild; the
        // own-player check was already made above.
        if (type == SupportCharacterChangeType.Add)
        {
            if (gameManager.GangMgr.IsUsedSupportPlayer(supportCharacterInfo.PlayerId) 
                || gangMemberInfo.Level > ownerLevel + setting.SupportLevelSet)
            {
                return;
            }

            GangAssistCharacter newGangCharacter = new GangAssistCharacter(playerId, 
                supportCharacterInfo.BaseInfo.CharacterId);
            assistList.Add(newGangCharacter);

            OnAssistCharacterListChange(AssistCharacterGroup.GangCharacter);
 
        }
        else
        {
            // Remove and Update act only on members already in the list, found by player id.
            AssistCharacter assistCharacter = GetAssistCharacter(assistList, playerId);
            if (assistCharacter == null)
            {
                return;
            }

            // The entry is dropped on Remove, or when the change puts the member over the level
            // cap or marks the player as used. If it was a fighter of the current system it is
            // also removed from the fighter list, but OnGangAssistFighterRemoveEvent is raised
            // only for an explicit Remove.
            if (type == SupportCharacterChangeType.Remove 
                || gangMemberInfo.Level > ownerLevel+setting.SupportLevelSet
                || gameManager.GangMgr.IsUsedSupportPlayer(supportCharacterInfo.PlayerId))
            {
                assistList.Remove(assistCharacter);

                OnAssistCharacterListChange(AssistCharacterGroup.GangCharacter);

                if (IsAssistFightCharacter(_curSystemType, assistCharacter))
                {
                    DelAssistFightCharacter(_curSystemType, assistCharacter);
                    if (type == SupportCharacterChangeType.Remove && OnGangAssistFighterRemoveEvent != null)
                    {
                        OnGangAssistFighterRemoveEvent.Invoke(_curSystemType);
                    }
                }
            }
            else if (type == SupportCharacterChangeType.Update)
            {
                // Otherwise Update refreshes the entry's attributes. The fighter change event is
                // raised too when the entry is fighting in the current system.
                assistCharacter.UpdateAttribute();

                OnAssistCharacterListChange(AssistCharacterGroup.GangCharacter);

                if (IsAssistFightCharacter(_curSystemType, assistCharacter))
                {
                    OnAssistFightCharacterChange(_curSystemType);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first entry whose PlayerId matches, or null, with a warning logged in debug
    /// builds.
    /// </summary>
    static AssistCharacter GetAssistCharacter(List<AssistCharacter> assistList, long playerId)
    {
        AssistCharacter assistCharacter = null;
        for (int i = 0; i < assistList.Count; i++)
        {
            if (assistList[i].PlayerId == playerId)
            {
                assistCharacter = assistList[i];
                break;
            }
        }
        if (assistCharacter == null && Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Failed to find assist character for player {0}.", playerId));
        }
        return assistCharacter;
    }
    #endregion

    #region 获取当前辅助角色列表, 返回的是引用
    /// <summary>
    /// Returns the live list, not a copy, so callers see later rebuilds and any change they make
    /// alters this manager's state. Returns null when the group was never built.
    /// </summary>
    public List<AssistCharacter> GetAssistCharacterList(AssistCharacterGroup type)
    {
        List<AssistCharacter> characterList = null;
        if (_assistCharacterListDic.TryGetValue(type,out characterList))
        {
            return characterList;
        }
        return null;
    }
    #endregion

    /// <summary>
    /// An entry is valid when List.Contains finds it in any candidate group list. After a rebuild,
    /// entries from the earlier list are no longer found.
    /// </summary>
    public bool IsValidAssistCharacter(AssistCharacter assistCharacter)
    {
        foreach (KeyValuePair<AssistCharacterGroup, List<AssistCharacter>> pair in _assistCharacterListDic)
        {
            List<AssistCharacter> assistList = pair.Value;
            if (assistList.Contains(assistCharacter))
            {
                return true;
            }
        }

        return false;
    }

    void OnAssistCharacterListChange(AssistCharacterGroup type)
    {
        if (OnAssitCharacterListChangeEvent != null)
        {
            OnAssitCharacterListChangeEvent.Invoke(type);
        }
    }

    /// <summary>
    /// Both groups depend on the current system's selection states, so both are refreshed together.
    /// </summary>
    private void SortAssistCharacterList()
    {
        SortAssistCharacterList(AssistCharacterGroup.SelfCharacter);
        SortAssistCharacterList(AssistCharacterGroup.GangCharacter);
    }

    /// <summary>
    /// Recomputes AssistState of every entry for _curSystemType before sorting, because the
    /// comparer reads that state.
    /// </summary>
    private void SortAssistCharacterList(AssistCharacterGroup group)
    {
        List<AssistCharacter> assistList = GetAssistCharacterList(group);
        if (assistList == null)
        {
            return;
        }

        for (int i = 0; i < assistList.Count; i++)
        {
            AssistFightState state = CheckAssistCharacterFightState(_curSystemType, assistList[i]);
            assistList[i].AssistState = state;
        }
        assistList.Sort(SortAssistCharacter);
    }

    /// <summary>
    /// Entries that are not ForbidSelect come first, then higher fight power comes first within the
    /// same class. Example: CanSelect 500 and Selected 900 order as 900, 500, and a ForbidSelect
    /// 2000 still goes after both.
    /// </summary>
    private static int SortAssistCharacter(AssistCharacter a, AssistCharacter b)
    {
        // 优先排序不禁选的在前
        if (a.AssistState != AssistFightState.ForbidSelect && b.AssistState == AssistFightState.ForbidSelect)
        {
            return -1;
        }
        if (a.AssistState == AssistFightState.ForbidSelect && b.AssistState != AssistFightState.ForbidSelect)
        {
            return 1;
        }
        return b.GetFightPower().CompareTo(a.GetFightPower());
    }

    #region 战斗系统的辅助角色
    /// <summary>
    /// Any non-zero SupportCharacter value in the system config counts as enabled.
    /// </summary>
    public static bool IsSupportAssistCharacter(BattleSystemType systemType)
    {
        SystemGlobalConfig systemConfig = Singleton<ConfigManager>.Instance.SystemGlobalConfig.GetConfigById((int)systemType);
        return systemConfig.SupportCharacter != 0;
    }

    /// <summary>
    /// Characters with no gold cost always pass. Otherwise the player's gold must cover this
    /// character's cost plus the total for the current system's selected fighters. Example: cost
    /// 100, selected total 250 and gold 300 give false.
    /// </summary>
    public bool CheckAssistCharacterCostGold(AssistCharacter character)
    {
        if (character.GetAssistGold()==0)
        {
            return true;
        }

        return Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold >= character.GetAssistGold() + GetAssistFightCharacterCost();
    }

    /// <summary>
    /// Rejects entries not present in any candidate list. Otherwise it creates the system's fighter
    /// set if needed, adds the entry, re-sorts both lists and raises the fighter change event.
    /// </summary>
    public void AddAssistFightCharacter(BattleSystemType systemType, AssistCharacter assistCharacter)
    {

        if (!IsValidAssistCharacter(assistCharacter))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Invalid assist character.");
            }
            return;
        }

        SystemAssistFightCharacter character = ForceGetAssistFightCharacter(systemType);
        character.AddCharacter(assistCharacter);

        SortAssistCharacterList();
        OnAssistFightCharacterChange(systemType);
    }

    /// <summary>
    /// Does nothing, and raises no event, when the system has no fighter set yet.
    /// </summary>
    public void DelAssistFightCharacter(BattleSystemType systemType, AssistCharacter assistCharacter)
    {
        SystemAssistFightCharacter character = GetAssistFightCharacter(systemType);
        if (character != null)
        {
            character.DelCharacter(assistCharacter);
            SortAssistCharacterList();
            OnAssistFightCharacterChange(systemType);
        }
    }

    /// <summary>
    /// Returns ForbidSelect for null or for the system's current fighter, and Selected when the
    /// entry itself is a fighter. A fighter with the same character id gives Selected when it has
    /// the same owner and ForbidSelect otherwise, so another owner's copy of a chosen character
    /// cannot be picked. Every other case is CanSelect.
    /// </summary>
    AssistFightState CheckAssistCharacterFightState(BattleSystemType systemType, AssistCharacter assistCharacter)
    {
        int curFightId = BattleMgr.GetCurFightCharacterId(systemType);
        if (assistCharacter == null || assistCharacter.CharacterId == curFightId)
        {
            return AssistFightState.ForbidSelect;
        }

        List<AssistCharacter> assistList = GetAssistFightCharacterList(systemType);
        if (assistList != null)
        {
            if (assistList.IndexOf(assistCharacter) != -1)
            {
                return AssistFightState.Selected;
            }
            for (int i = 0; i < assistList.Count; i++)
            {
                if (assistList[i].CharacterId == assistCharacter.CharacterId)
                {
                    return assistList[i].PlayerId == assistCharacter.PlayerId 
                        ? AssistFightState.Selected : AssistFightState.ForbidSelect;
                }
            }
            return AssistFightState.CanSelect;
        }
        return AssistFightState.CanSelect;
    }

    /// <summary>
    /// Matches the exact entry through List.IndexOf, not the character id, and creates the fighter
    /// set as a side effect if it is missing.
    /// </summary>
    public bool IsAssistFightCharacter(BattleSystemType systemType, AssistCharacter assistCharacter)
    {
        List<AssistCharacter> charList = GetAssistFightCharacterList(systemType);
        return charList.IndexOf(assistCharacter) != -1;
    }

    /// <summary>
    /// Never returns null: a missing fighter set is created, with a debug warning, and its live
    /// list is returned.
    /// </summary>
    public List<AssistCharacter> GetAssistFightCharacterList(BattleSystemType systemType)
    {
        SystemAssistFightCharacter character = GetAssistFightCharacter(systemType);
        if (character != null)
        {
            return character.FighterList;
        }
        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Assist fight character list for system: {0} not initialized.", systemType));
        }
        return ForceGetAssistFightCharacter(systemType).FighterList;
    }

    SystemAssistFightCharacter GetAssistFightCharacter(BattleSystemType systemType)
    {
        SystemAssistFightCharacter character;
        if (_assistFightCharacterDic.TryGetValue(systemType, out character))
        {
            return character;
        }
        return null;
    }
    /// <summary>
    /// Creates and registers an empty fighter set the first time a system is accessed.
    /// </summary>
    SystemAssistFightCharacter ForceGetAssistFightCharacter(BattleSystemType systemType)
    {
        SystemAssistFightCharacter character;
        if (_assistFightCharacterDic.TryGetValue(systemType, out character))
        {
            return character;
        }
        character = new SystemAssistFightCharacter(systemType);
        _assistFightCharacterDic.Add(systemType, character);
        return character;
    }

    /// <summary>
    /// Adds each fighter's Attribute into a new CharacterAttributesMin; with no fighters a fresh
    /// instance is returned.
    /// </summary>
    public CharacterAttributesMin GetAssistFightCharacterAttribute(BattleSystemType systemType)
    {
        CharacterAttributesMin attribute = new CharacterAttributesMin();
        List<AssistCharacter> charList = GetAssistFightCharacterList(systemType);
        if (charList != null)
        {
            for (int i = 0; i < charList.Count; i++)
            {
                attribute.Add(charList[i].Attribute);
            }
        }
        return attribute;
    }
    /// <summary>
    /// Totals each fighter's power times SupportScale. Example: powers 1000 and 800 with scale 0.5
    /// give 900; no fighters give 0.
    /// </summary>
    public float GetAssistFightCharacterPower(BattleSystemType systemType)
    {
        float power = 0.0f;
        List<AssistCharacter> charList = GetAssistFightCharacterList(systemType);
        if (charList != null)
        {
            //获取角色加成系数
            float supportScale = SupportScale;
            for (int i = 0; i < charList.Count; i++)
            {
                power += charList[i].GetFightPower() * supportScale;
            }
        }
        return power;
    }
    void OnAssistFightCharacterChange(BattleSystemType type)
    {
        if (OnAssitFightCharacterChangeEvent != null)
        {
            OnAssitFightCharacterChangeEvent.Invoke(type);
        }
    }

    /// <summary>
    /// Every per-system handler follows this pattern: the argument is unused and only the current
    /// system reacts.
    /// </summary>
    void OnMissionFightCharacterChange(int fightCharacterId)
    {
        if (_curSystemType != BattleSystemType.Mission)
        {
            return;
        }
        CurSystemFightCharacterChange();
    }
    void OnGangActivityFightCharacterChanged(int fightCharacterId)
    {
        if (_curSystemType != BattleSystemType.GangActivity)
        {
            return;
        }
        CurSystemFightCharacterChange();
    }
    void OnDestinyFightCharacterChange(int fightCharacterId)
    {
        if (_curSystemType != BattleSystemType.Destiny)
        {
            return;
        }
        CurSystemFightCharacterChange();
    }
    void OnMemoryRoadFightCharacterChanged(int fightCharacterId)
    {
        if (_curSystemType != BattleSystemType.MemoryRoad)
        {
            return;
        }
        CurSystemFightCharacterChange();
    }
    void OnUnlimitFightCharacterChanged(int fightCharacterId)
    {
        if (_curSystemType != BattleSystemType.Unlimit)
        {
            return;
        }
        CurSystemFightCharacterChange();
    }
    void OnAdvanceTrialFightCharacterChanged(int fightCharacterId)
    {
        if (_curSystemType != BattleSystemType.AdvanceTrial)
        {
            return;
        }
        CurSystemFightCharacterChange();
    }
    /// <summary>
    /// Sets IsFightCharacterChange on the current system's fighter set if one exists. The fighter
    /// change event is raised either way.
    /// </summary>
    void CurSystemFightCharacterChange()
    {
        SystemAssistFightCharacter curSystemAssistFight = GetAssistFightCharacter(_curSystemType);
        if (curSystemAssistFight!=null)
        {
            curSystemAssistFight.IsFightCharacterChange = true;
        }
        OnAssistFightCharacterChange(_curSystemType);
    }
    /// <summary>
    /// Reading has no side effect. Setting creates the system's fighter set if needed, calls
    /// RefreshCurFighters on it, and recomputes both candidate lists' states and order.
    /// </summary>
    public BattleSystemType CurSystemType
    {
        get { return _curSystemType; }
        set {
            _curSystemType = value;
            SystemAssistFightCharacter systemAssistChar = ForceGetAssistFightCharacter(_curSystemType);
            systemAssistChar.RefreshCurFighters();
            SortAssistCharacterList();


        }
    }

    /// <summary>
    /// Character ids of the current system's fighters that the player owns.
    /// </summary>
    public List<int> GetSelfAssistFightCharacter()
    {
        long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        List<int> charList = new List<int>();
        List<AssistCharacter> assistList = GetAssistFightCharacterList(_curSystemType);
        for (int i = 0; i < assistList.Count; i++)
        {
            AssistCharacter assistCharacter = assistList[i];
            if (assistCharacter.PlayerId == playerId)
            {
                charList.Add(assistCharacter.CharacterId);
            }
        }
        return charList;
    }

    /// <summary>
    /// Player ids, not character ids, of the current system's fighters owned by other players;
    /// OnBattleStart uses the count.
    /// </summary>
    public List<long> GetGangAssistFightCharacter()
    {
        long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        List<long> charList = new List<long>();
        List<AssistCharacter> assistList = GetAssistFightCharacterList(_curSystemType);
        for (int i = 0; i < assistList.Count; i++)
        {
            AssistCharacter assistCharacter = assistList[i];
            if (assistCharacter.PlayerId != playerId)
            {
                charList.Add(assistCharacter.PlayerId);
            }
        }
        return charList;
    }

    /// <summary>
    /// Sums GetAssistGold over the current system's fighters; with no fighters the result is 0.
    /// </summary>
    public int GetAssistFightCharacterCost()
    {
        int gold = 0;
        List<AssistCharacter> charList = GetAssistFightCharacterList(_curSystemType);
        if (charList != null)
        {
            for (int i = 0; i < charList.Count; i++)
            {
                gold += charList[i].GetAssistGold();
            }
        }
        return gold;
    }

    /// <summary>
    /// 获取所需金钱, 并返回是否足够支付
    /// </summary>
    public bool CanAffordAssistCharacter(out int needGold)
    {
        // needGold is the total for the current system, assigned before the comparison so the
        // caller gets it even when the result is false.
        int playerGold = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold;
        needGold = GetAssistFightCharacterCost();
        return playerGold >= needGold;
    }
    /// <summary>
    /// True only for systems whose config SupportCharacter is exactly 1 and whose fighter count is
    /// below both 2 and the self candidate count minus one.
    /// </summary>
    public bool IsNeedSetAssistCharacter(BattleSystemType systemType)
    {
        SystemGlobalConfig systemGlobalConfig = SystemGlobalConfigs.GetSystemGlobalConfig(systemType);
        bool isNeedSetAssist = false;
        if (systemGlobalConfig != null && systemGlobalConfig.SupportCharacter == 1)
        {
            // 玩家没有可以辅助的角色的话 那就允许直接开战
            int selfAssistCharCount = GetAssistCharacterList(AssistCharacterGroup.SelfCharacter).Count;
            List<AssistCharacter> assistCharacterList = GetAssistFightCharacterList(systemType);
            int curSetAssistCharCount = assistCharacterList.Count;
            // Example: 3 own candidates and 1 fighter give 1 < 2 and 1 < 2, so true; 2 own
            // candidates and 1 fighter give 1 < 1, so false.
            if (curSetAssistCharCount < 2 && curSetAssistCharCount < selfAssistCharCount - 1)
            {
                // 设定的角色没有满而且有空位可以设定 就弹出提示
                isNeedSetAssist = true;
            }
        }
        return isNeedSetAssist;
    }
    #endregion

    #region 战力计算

    #region member
    /// <summary>
    /// 支援角色的加成系数
    /// </summary>
    public static float SupportScale
    {
        // Read from config on every access, from the GlobalSetting entry with id 1.
        get
        {
            GlobalSettings setting = Singleton<ConfigManager>.Instance.GlobalSetting;
            GlobalSetting gameConfig = setting.GetConfigById(1);
            return gameConfig.SupportScale;
        }
    }
    #endregion

    #region util
    public static int CalcuAssitGoldCost(float fightAbility)
    {
        GangSetting setting = Singleton<ConfigManager>.Instance.GangSetting;
        // Multiplies fightAbility by SupportRewardT and SupportRatioT, and the int cast truncates
        // toward zero. Example: 1000, 0.5 and 0.3 give 150.
        return (int)(fightAbility * setting.SupportRewardT * setting.SupportRatioT);
    }
    #endregion

    #endregion

    #region member
    public const int MAX_ASSIST_NUM = 2;

    /// <summary>
    /// 本地缓存文件
    /// </summary>
    const string CacheName = "Cache/AssistCharacterCache";
    /// <summary>
    /// 各分组可以辅助的角色
    /// </summary>
	private Dictionary<AssistCharacterGroup, List<AssistCharacter>> _assistCharacterListDic;

    /// <summary>
    /// 不同系统可以当前辅助的角色列表
    /// </summary>
    Dictionary<BattleSystemType, SystemAssistFightCharacter> _assistFightCharacterDic;

    /// <summary>
    /// 缓存的系统辅助角色列表
    /// </summary>
    Dictionary<long, CacheAssistFightCharacter> _assistFightCharacterCacheDic;
    /// <summary>
    /// Table entry for the logged-in player. InitAssistFightCharacter binds it, initial login
    /// resets it, and Save writes through it.
    /// </summary>
    CacheAssistFightCharacter _assistFightCharacterCache;

    /// <summary>
    /// 当前辅角色助系统
    /// </summary>
    BattleSystemType _curSystemType;

    /// <summary>
    /// Recomputed at each battle start by OnBattleStart and cleared at initial login.
    /// </summary>
    bool _hasUsedAssistCharacter;
    #endregion

    #region Event
    /// <summary>
    /// Raised with the system type when that system's fighter set or current fighter changes.
    /// </summary>
    public event Callback<BattleSystemType> OnAssitFightCharacterChangeEvent;
    /// <summary>
    /// Raised with the group after any rebuild or single change of that candidate list.
    /// </summary>
    public event Callback<AssistCharacterGroup> OnAssitCharacterListChangeEvent;
    /// <summary>
    /// Raised only when an explicit gang Remove drops a fighter of the current system.
    /// </summary>
    public event Callback<BattleSystemType> OnGangAssistFighterRemoveEvent;

    #endregion

    #region property
    public bool HasUsedAssistChracter
    {
        get
        {
            return _hasUsedAssistCharacter;
        }
    }
    #endregion
}
