/*
 * Drives the pre-battle panel shared by several battle systems. On opening it reads the current
 * battle system from the battle-prepare manager, shows only the matching sub-panel, and fills the
 * self and enemy fighter groups, assist-skill, assist-character and soul-resonance widgets. While
 * open it keeps those widgets in step through manager events, and flags record which subscriptions
 * were made so close and destroy remove only those. The fight button runs a chain of checks:
 * world-boss HP, hot-spring buff, assist character and gold, per-system start conditions, then
 * fighting-power gap. Any step may stop at a yes/no dialog whose callback resumes the chain.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class SingleBattlePanel : MonoBehaviour
{
    public FighterGroupShow selfInfoShow = null;
    public FighterGroupShow enemyInfoShow = null;
    public EnemyShowSpecState enemyShowSpecState = null;
    public AssistFightCharacter assistFightCharacter = null;
    public AssistSkillChange assistSkill = null;

    public GameObject selfSoulResonanceObj = null;
    public List<SoulResonanceIco> selfSoulResonanceIcoList = null;

    /// <summary>
    /// Pairs a battle system with its sub-panel; on open every entry whose systemType equals the
    /// current system is opened and every other entry is closed.
    /// </summary>
    [Serializable]
    public struct SubPanel
    {
        public BattleSystemType systemType;
        public OpenClosePanel panel;
    }
    public List<SubPanel> subPanelList = null;

    public OpenClosePanel storyLevelPanel = null;
    public OpenClosePanel gangInsPanel = null;
    public OpenClosePanel soulTrialPanel = null;
    public OpenClosePanel memoryRoadPanel = null;
    public OpenClosePanel unlimitPanel = null;
    public OpenClosePanel advanceTrialPanel = null;

    /// <summary>
    /// Cached from BattlePrepareMgr.SystemType on each open; the character-select, confirm, fight
    /// and start branches test this copy, while the config lookups read the manager's value
    /// directly.
    /// </summary>
    private BattleSystemType _systemType = BattleSystemType.Invalid;
    /// <summary>
    /// Executed before the enemy group is shown for a special boss; the group itself appears only
    /// after specialShowDelay.
    /// </summary>
    public EventDelegate onSpecialBossAppear = new EventDelegate();
    /// <summary>
    /// Seconds of unscaled time, so a paused or slowed Time.timeScale does not stretch the delay.
    /// </summary>
    public float specialShowDelay = 2f;
    private OpenClosePanel _openClosePanel = null;
    /// <summary>
    /// These flags record which subscriptions were actually added, so OnDestroy and OnCloseFinished
    /// remove only those.
    /// </summary>
    private bool _isRegisterSystemUnlockEvent = false;
    private bool _isRegisterAssistCharacterEvent = false;
    /// <summary>
    /// One-shot flag: set from the open parameter or the enemy-change event, and cleared as soon as
    /// UpdateEnemyInfo consumes it.
    /// </summary>
    private bool _isSpecialBoss = false;

    private void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        _openClosePanel.OnCloseFinishedEvent += OnCloseFinished;

        GameManager gm = Singleton<GameManager>.Instance;
        // Only subscribe while the girls system is still locked; OnSystemUnlockStateChanged
        // unsubscribes itself after the unlock arrives.
        if (gm.GirlMgr.IsSystemUnlock == false)
        {
            gm.SystemUnLockMgr.OnSystemUnlockStateChangedEvent += OnSystemUnlockStateChanged;
            _isRegisterSystemUnlockEvent = true;
        }
        // These three handlers stay attached for the component's whole lifetime, so each handler
        // returns early while the panel is closed.
        gm.BattlePrepareMgr.OnSelfFightPowerChangeEvent += OnSelfFightPowerChange;
        gm.BattlePrepareMgr.OnSelfSoulResonanceChangeEvent += OnSelfSoulResonanceChange;
        gm.BattlePrepareMgr.OnEnemyInfoChangedEvent += OnEnemyInfoChanged;
    }

    private void OnDestroy()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        // The GameManager singleton can already be gone during teardown, in which case there is
        // nothing to unsubscribe from.
        if (gm == null)
            return;

        if (_isRegisterSystemUnlockEvent)
            gm.SystemUnLockMgr.OnSystemUnlockStateChangedEvent -= OnSystemUnlockStateChanged;

        if (_isRegisterAssistCharacterEvent)
        {
            gm.AssistCharacterMgr.OnAssitFightCharacterChangeEvent -= OnUpdateAssistFightPower;
            gm.AssistCharacterMgr.OnGangAssistFighterRemoveEvent -= OnGangAssistFighterRemove;
            _isRegisterAssistCharacterEvent = false;
        }
        gm.BattlePrepareMgr.OnSelfFightPowerChangeEvent -= OnSelfFightPowerChange;
        gm.BattlePrepareMgr.OnSelfSoulResonanceChangeEvent -= OnSelfSoulResonanceChange;
        gm.BattlePrepareMgr.OnEnemyInfoChangedEvent -= OnEnemyInfoChanged;
    }

    private void OnOpenStart(object param)
    {
        BattlePrepareMgr bpMgr = Singleton<GameManager>.Instance.BattlePrepareMgr;
        _systemType = bpMgr.SystemType;
        // More than one entry may match the system; each matching entry is opened.
        for (int i = 0; i < subPanelList.Count; ++i)
        {
            SubPanel subPanel = subPanelList[i];
            if (subPanel.systemType == _systemType)
                subPanel.panel.Open();
            else
                subPanel.panel.Close(false);
        }
        UpdateSpecStateAndEvent();
        UpdateSelfFighter();
        enemyShowSpecState.UpdateState(_systemType);
        // The opener may pass a boxed bool marking a special boss; a null parameter means a normal
        // enemy.
        _isSpecialBoss = param != null? (bool)param : false;
        UpdateEnemyInfo();
        UpdateSelfSouLResonanceInfo(bpMgr.SelfGroup);
    }

    private void UpdateEnemyInfo()
    {
        // Special boss: fire the appear event, then schedule the real enemy display. With the
        // default delay of 2, the enemy group appears two real seconds later. The flag is cleared
        // so the next update shows immediately.
        if (_isSpecialBoss)
        {
            onSpecialBossAppear.Execute();
            Singleton<TimerEventMgr>.Instance.Add(specialShowDelay, UpdateEnemyInfoImpl, TimeType.Unscaled);
            _isSpecialBoss = false;
        }
        else
        {
            UpdateEnemyInfoImpl();
        }
    }

    private void UpdateEnemyInfoImpl()
    {
        enemyInfoShow.SetFighterGroup(Singleton<GameManager>.Instance.BattlePrepareMgr.EnemyGroup);
    }

    /// <summary>
    /// Ignored while closed, because the next open rebuilds the enemy display from the manager
    /// anyway.
    /// </summary>
    private void OnEnemyInfoChanged(bool isSpecialBoss)
    {
        if (_openClosePanel.IsOpened == false)
            return;
        _isSpecialBoss = isSpecialBoss;
        UpdateEnemyInfo();
    }

    /// <summary>
    /// Only the assist-character handlers are dropped here, because UpdateSpecStateAndEvent adds
    /// them again on every open; C# events accept duplicates, so without this removal each reopen
    /// would make the handler run once more.
    /// </summary>
    private void OnCloseFinished()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        if (_isRegisterAssistCharacterEvent)
        {
            gm.AssistCharacterMgr.OnAssitFightCharacterChangeEvent -= OnUpdateAssistFightPower;
            gm.AssistCharacterMgr.OnGangAssistFighterRemoveEvent -= OnGangAssistFighterRemove;
            _isRegisterAssistCharacterEvent = false;
        }
    }

    /// <summary>
    /// Acts only when the girls system becomes unlocked. It shows the assist skill if the current
    /// system's config enables it, and it unsubscribes in either case because the unlock happens
    /// only once.
    /// </summary>
    private void OnSystemUnlockStateChanged(SystemType type, bool isUnlock, int offset)
    {
        if (type != SystemType.Girls || isUnlock == false)
            return;

        GameManager gm = Singleton<GameManager>.Instance;
        SystemGlobalConfig config = SystemGlobalConfigs.GetSystemGlobalConfig(gm.BattlePrepareMgr.SystemType);
        if (config.AssistSkill == 1)
        {
            assistSkill.gameObject.SetActive(true);
            assistSkill.UpdateAssistSkill();
        }
        gm.SystemUnLockMgr.OnSystemUnlockStateChangedEvent -= OnSystemUnlockStateChanged;
        _isRegisterSystemUnlockEvent = false;
    }

    /// <summary>
    /// Only the Select state changes the self fighter; any other selection state is ignored.
    /// </summary>
    private void OnCharacterSelected(int charId, SelectState state)
    {
        if (_openClosePanel.IsOpened == false)
            return;

        if(state == SelectState.Select)
        {
            Singleton<GameManager>.Instance.BattlePrepareMgr.SetSelfFighter(charId); 
            UpdateSelfFighter();
        }
    }

    /// <summary>
    /// For the world boss the selection is refused while the current character's HP is not full. If
    /// the selection panel is already open, this call closes it instead, so the button toggles.
    /// </summary>
    public void OnOpenCharacterSelectPanel()
    {
        if (_systemType == BattleSystemType.WorldBoos)
        {
            bool isHPFull = Singleton<GameManager>.Instance.BattlePrepareMgr.IsCurrentCharacterHPFull();
            if(!isHPFull)
            {
                AlertMgr alMgr = Singleton<AlertMgr>.Instance;
                alMgr.OpenSimpleTips(LanUtil.GetLanStr(101215));
                return;
            }
        }

        UIManager uiMgr = Singleton<UIManager>.Instance;
        if(uiMgr.IsPanelOpend(PanelType.CharacterSelectPanel))
        {
            uiMgr.ClosePanel(PanelType.CharacterSelectPanel);
            return;
        }

        // Soul trial and world boss use a different selection show type than the other systems.
        SelectCharacterShowType showType = (_systemType == BattleSystemType.SoulTrial || _systemType == BattleSystemType.WorldBoos)
            ? SelectCharacterShowType.BattlePrepareCancelGayStyle : SelectCharacterShowType.BattlePrepare;

        GameManager gm = Singleton<GameManager>.Instance;
        SelectCharacterMgr scMgr = gm.SelectCharacterMgr;
        BattlePrepareMgr bpMgr = gm.BattlePrepareMgr;
        scMgr.Init(showType, bpMgr.SelfFighterId, bpMgr.SelectCharacterExtra, true, true, 3);
        // Both handlers are attached each time the selection panel opens, and OnSelectionConfirmed
        // detaches them.
        scMgr.SelectCharacterChangedEvent += OnCharacterSelected;
        scMgr.SelectionConfirmedEvent += OnSelectionConfirmed;

        uiMgr.OpenPanel(PanelType.CharacterSelectPanel);
    }
    
    /// <summary>
    /// Stores the confirmed character on the current system's manager. Soul trial and world boss
    /// have no branch here because their start methods read BattlePrepareMgr.SelfFighterId
    /// directly.
    /// </summary>
    private void OnSelectionConfirmed(int charId)
    {
        GameManager gm = Singleton<GameManager>.Instance;
        if(_systemType == BattleSystemType.Mission)
        {
            gm.Mission.FightingCharacter = charId;
        }
        else if(_systemType == BattleSystemType.GangActivity)
        {
            gm.GangActivityMgr.FightingCharacter = charId;
        }
        else if(_systemType == BattleSystemType.MemoryRoad)
        {
            gm.MemoryRoadMgr.FightingCharacter = charId;
        }
        else if(_systemType == BattleSystemType.Unlimit)
        {
            gm.UnlimitMgr.FightingCharacter = charId;
        }
        else if(_systemType == BattleSystemType.AdvanceTrial)
        {
            gm.AdvanceTrialMgr.FightingCharacter = charId;
        }

        SelectCharacterMgr scMgr = gm.SelectCharacterMgr;
        scMgr.SelectCharacterChangedEvent -= OnCharacterSelected;
        scMgr.SelectionConfirmedEvent -= OnSelectionConfirmed;
    }

    /// <summary>
    /// Reacts only while open and only for the current system; it asks the battle-prepare manager
    /// to recompute the self fighter power.
    /// </summary>
    private void OnUpdateAssistFightPower(BattleSystemType systemType)
    {
        if(_openClosePanel.IsOpened == false || _systemType != systemType)
            return;
        GameManager gm = Singleton<GameManager>.Instance;
        BattlePrepareMgr bpMgr = gm.BattlePrepareMgr;
        bpMgr.UpdateSelfFighterPower();
    }

    /// <summary>
    /// Refreshes only the displayed fight power, not the whole self group.
    /// </summary>
    private void OnSelfFightPowerChange()
    {
        if (_openClosePanel.IsOpened == false)
            return;

        FighterGroup selfGroup = Singleton<GameManager>.Instance.BattlePrepareMgr.SelfGroup;
        selfInfoShow.UpdateCurFightPower(selfGroup);
    }

    private void UpdateSelfFighter()
    {
        selfInfoShow.SetFighterGroup(Singleton<GameManager>.Instance.BattlePrepareMgr.SelfGroup);
    }
    /// <summary>
    /// Both widgets are driven by config fields equal to 1. The assist skill also needs the girls
    /// system unlocked, and OnSystemUnlockStateChanged shows it later if the unlock comes after
    /// opening.
    /// </summary>
    private void UpdateSpecStateAndEvent()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        SystemGlobalConfig config = SystemGlobalConfigs.GetSystemGlobalConfig(gm.BattlePrepareMgr.SystemType);
        if (gm.GirlMgr.IsSystemUnlock && config.AssistSkill == 1)
        {
            assistSkill.gameObject.SetActive(true);
            assistSkill.UpdateAssistSkill();
        }
        else
        {
            assistSkill.gameObject.SetActive(false);
        }
        if(config.SupportCharacter == 1)
        {
            assistFightCharacter.gameObject.SetActive(true);
            assistFightCharacter.SetFightSystem(_systemType);
            // Assist-character events are attached per open here and removed in OnCloseFinished.
            gm.AssistCharacterMgr.OnAssitFightCharacterChangeEvent += OnUpdateAssistFightPower;
            gm.AssistCharacterMgr.OnGangAssistFighterRemoveEvent += OnGangAssistFighterRemove;
            _isRegisterAssistCharacterEvent = true;
        }
        else
        {
            assistFightCharacter.gameObject.SetActive(false);
            _isRegisterAssistCharacterEvent = false;
        }
    }
    /// <summary>
    /// For a world boss at full HP the fight never starts directly. With no fighter chosen (id
    /// &lt;= 0) it opens selection; otherwise a yes/no dialog lets the player pick another
    /// character (yes) or continue to gotoFight (no). When HP is not full, or for any other system,
    /// it goes straight to gotoFight.
    /// </summary>
    public void OnFight()
    {
        if(_systemType == BattleSystemType.WorldBoos)
        {
            bool isHPFull = Singleton<GameManager>.Instance.BattlePrepareMgr.IsCurrentCharacterHPFull();
            if (isHPFull){
                if(Singleton<GameManager>.Instance.BattlePrepareMgr.SelfFighterId<=0)
                {
                    OnOpenCharacterSelectPanel();
                }
                else
                {
                    Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(
                        string.Format(LanUtil.GetLanStr(101194),Singleton<GameManager>.Instance.BattlePrepareMgr.SelfGroup.GroupName),
                        GotoSelectCharacter,
                        LanUtil.GetLanStr(101195),
                        LanUtil.GetLanStr(4025),false
                        );
                }
                return;
            }
        }
        gotoFight();
    }
	/// <summary>
	/// If the hot spring is open and no spring buff is active, the player is asked first and
	/// GotoSpringCallBack resumes; otherwise it continues to the assist-character check.
	/// </summary>
	public void gotoFight()
	{
        HotSpringMgr springMgr = Singleton<GameManager>.Instance.HotSpringMgr;
        if (springMgr.IsHotSpringOpen && !springMgr.HasSpringBuff)
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(
                LanUtil.GetLanStr(4024),
                GotoSpringCallBack,
                LanUtil.GetLanStr(4026),
                LanUtil.GetLanStr(4025),false);
        }
        else
        {
            CheckAssistCharacter();
        }
    }
    /// <summary>
    /// Yes reopens character selection; no continues the fight chain past the world-boss prompt.
    /// </summary>
    void GotoSelectCharacter(bool yesOrNo)
    {
        if (yesOrNo)
        {
            OnOpenCharacterSelectPanel();
        }
        else
        {
            gotoFight();
        }
    }
    /// <summary>
    /// Only in auto-game mode. It calls StartFight directly, skipping the prompts, the per-system
    /// start checks and the power comparison.
    /// </summary>
    public void AutoGame()
    {
        if (!Singleton<AutoGameManager>.Instance.IsAutoGame)
            return;

        StartFight();
    }
    /// <summary>
    /// Yes navigates to the spa system when a main scene UI manager exists, and the fight is not
    /// started; no continues to the assist-character check.
    /// </summary>
    private void GotoSpringCallBack(bool yesOrNo)
    {
        if (yesOrNo)
        {
            MainSceneUIManager mainUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
            if (mainUIMgr != null)
            {
                TargetSystem target = new TargetSystem()
                {
                    systemType = (int)SystemType.Spa,
                };
                mainUIMgr.OpenTargetSystem(target);
            }
        }
        else
        {
            CheckAssistCharacter();
        }
    }
    /// <summary>
    /// Runs only for systems whose config sets SupportCharacter to 1. It stops at a dialog if an
    /// assist character still needs to be set, or if its gold cost cannot be paid (needGold is
    /// shown in the message). Other systems go straight to StartBattle.
    /// </summary>
    private void CheckAssistCharacter()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        SystemGlobalConfig config = SystemGlobalConfigs.GetSystemGlobalConfig(gm.BattlePrepareMgr.SystemType);
        if (config.SupportCharacter == 1)
        {
            bool isNeed = gm.AssistCharacterMgr.IsNeedSetAssistCharacter(_systemType);
            if (isNeed)
            {
                Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(
                    LanUtil.GetLanStr(5404), OnAssistFightNotice,
                    LanUtil.GetLanStr(5405), LanUtil.GetLanStr(5406), false);
                return;
            }
            int needGold = 0;
            bool canAfford = gm.AssistCharacterMgr.CanAffordAssistCharacter(out needGold);
            if (!canAfford)
            {
                Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(5410), needGold), OpenGoldHand, LanUtil.GetLanStr(2102), null, true);
                return;
            }
        }
        StartBattle();
    }
    /// <summary>
    /// Yes opens the gold exchange; a refusal simply ends the chain without fighting.
    /// </summary>
    private void OpenGoldHand(bool yesOrNo)
    {
        if (yesOrNo)
        {
            Singleton<AlertMgr>.Instance.OpenExchangePanel(ExchangeType.ExchangeGold);
        }
    }

	/// <summary>
	/// Declining the notice fights without an assist character; accepting opens the
	/// assist-character panel and does not start the battle.
	/// </summary>
	private void OnAssistFightNotice(bool yesOrNo)
	{
		if (!yesOrNo)
		{
			StartBattle();
		}
		else
		{
            Singleton<UIManager>.Instance.OpenPanel(PanelType.AssistCharacterPanel);
		}
	}

    /// <summary>
    /// Dispatches on the cached system; a system with no branch here, such as Invalid, does
    /// nothing.
    /// </summary>
    private void StartBattle()
    {
        if(_systemType == BattleSystemType.Mission)
        {
            StartMission();
        }
        else if(_systemType == BattleSystemType.SoulTrial)
        {
            StartSoulTrial();
        }
        else if(_systemType == BattleSystemType.GangActivity)
        {
            StartGangActivity();
        }
        else if(_systemType == BattleSystemType.MemoryRoad)
        {
            StartMemoryRoad();
        }
        else if(_systemType == BattleSystemType.Unlimit)
        {
            StartUnlimit();
        }
        else if(_systemType == BattleSystemType.AdvanceTrial)
        {
            StartAdvanceTrial();
        }
        else if(_systemType == BattleSystemType.WorldBoos)
        {
            StartWorldBoss();
        }
    }

    /// <summary>
    /// Checks whether the level can start. Each listed failure gets its own response: no stamina
    /// opens the health exchange, and the rest show a tip. Success continues to the fighting-power
    /// check.
    /// </summary>
    private void StartMission()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        MissionMgr missionMgr = gm.Mission;
        StartLevelResult startResult = missionMgr.CanStartLevel();
        if(startResult != StartLevelResult.Success)
        {
            AlertMgr alMgr = Singleton<AlertMgr>.Instance;
            if(startResult == StartLevelResult.NoStamina)
            {
                alMgr.NoticeExchangeHealth();
            }
            else if(startResult == StartLevelResult.InvalidLevel)
            {
                alMgr.OpenSimpleTips(LanUtil.GetLanStr(3856));
            }
            else if(startResult == StartLevelResult.InMissionIgnored)
            {
                alMgr.OpenSimpleTips(LanUtil.GetLanStr(3854));
            }
            else if(startResult == StartLevelResult.LevelLocked)
            {
                alMgr.OpenSimpleTips(LanUtil.GetLanStr(3855));
            }
        }
        else
        {
            CheckFightAbility();
        }
    }

    /// <summary>
    /// Same pattern as StartMission, using the memory-road start results and tips.
    /// </summary>
    private void StartMemoryRoad()
    {
        MemoryRoadMgr memoryRoadMgr = Singleton<GameManager>.Instance.MemoryRoadMgr;
        StartMemoryRoadResult startResult = memoryRoadMgr.CanStartMemoryRoad();
        if(startResult != StartMemoryRoadResult.Success)
        {
            AlertMgr alMgr = Singleton<AlertMgr>.Instance;
            if(startResult == StartMemoryRoadResult.NoTimes)
            {
                alMgr.OpenSimpleTips(LanUtil.GetLanStr(2506));
            }
            else if(startResult == StartMemoryRoadResult.InMemoryRoadIgnored)
            {
                alMgr.OpenSimpleTips(LanUtil.GetLanStr(3854));
            }
            else if(startResult == StartMemoryRoadResult.MemoryRoadLocked)
            {
                alMgr.OpenSimpleTips(LanUtil.GetLanStr(3855));
            }
            else if(startResult == StartMemoryRoadResult.InvalidMemoryRoad)
            {
                alMgr.OpenSimpleTips(LanUtil.GetLanStr(3856));
            }
        }
        else
        {
            CheckFightAbility();
        }
    }

    /// <summary>
    /// A missing cost item starts the purchase flow instead of showing a tip; success continues to
    /// the power check.
    /// </summary>
    private void StartUnlimit()
    {
        AlertMgr alMgr = Singleton<AlertMgr>.Instance;
        StartUnlimitResult startResult = Singleton<GameManager>.Instance.UnlimitMgr.CanStartUnlimit();
        if(startResult != StartUnlimitResult.Success)
        {
            if(startResult == StartUnlimitResult.InUnlimitIgnored)
            {
                alMgr.OpenSimpleTips(LanUtil.GetLanStr(3854));
            }
            else if(startResult == StartUnlimitResult.CostItemNotEnougn)
            {
                UnlimitBattle.BuyCostItem();
            }
        }
        else
        {
            CheckFightAbility();
        }
    }

    /// <summary>
    /// Maps the two handled failures to tips; any other failure logs a warning in debug builds.
    /// </summary>
    private void StartAdvanceTrial()
    {
        AlertMgr alMgr = Singleton<AlertMgr>.Instance;
        StartAdvanceTrialResult startResult = Singleton<GameManager>.Instance.AdvanceTrialMgr.CanStartAdvanceTrial();
        if(startResult != StartAdvanceTrialResult.Success)
        {
            string warnStr = string.Empty;
            if(startResult == StartAdvanceTrialResult.InAdvanceTrialIgnored)
            {
                warnStr = LanUtil.GetLanStr(3854);
            }
            else if(startResult == StartAdvanceTrialResult.NoTimes)
            {
                warnStr = LanUtil.GetLanStr(2506);
            }
            else
            {
                if(Global.DEBUG)
                    Debug.LogWarning("Not handled: " + startResult);
            }
            alMgr.OpenSimpleTips(warnStr);
        }
        else
        {

            CheckFightAbility();
        }
    }

    /// <summary>
    /// The world boss starts at once with the selected fighter and skips the power check; the
    /// result is only logged.
    /// </summary>
    private void StartWorldBoss()
    {
        GameManager gMgr = Singleton<GameManager>.Instance;
        int charactorId = gMgr.BattlePrepareMgr.SelfFighterId;
        WorldBossMgr.BattleResult res = gMgr.WorlBossMgr.StartBattle(charactorId);
        Debug.Log(res);
    }

    /// <summary>
    /// Compares the relative power gap with a percentage from global config. Example with self 1000
    /// and setting 20: enemy 1300 gives 0.3 &gt;= 0.2, so a confirm dialog opens; enemy 1100 gives
    /// 0.1, so the fight starts. If self is 0, a stronger enemy gives +Infinity and triggers the
    /// dialog, while 0 against 0 gives NaN and starts the fight.
    /// </summary>
    private void CheckFightAbility()
    {
        BattlePrepareMgr bpMgr = Singleton<GameManager>.Instance.BattlePrepareMgr;
        float selfAb = bpMgr.SelfGroup.GetFighterPower();
        float enemyAb = bpMgr.EnemyGroup.GetFighterPower();
        int value = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).FightAbilityDifference;
        if ((enemyAb - selfAb) / selfAb >= value / 100.0f)
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(3853), CheckFightAbilityCallBack);
        }
        else
        {
            StartFight();
        }
    }

    /// <summary>
    /// Only yes proceeds; no leaves the panel as it is.
    /// </summary>
    private void CheckFightAbilityCallBack(bool yesOrNo)
    {
        if (yesOrNo)
        {
            StartFight();
        }
    }

    /// <summary>
    /// Covers the four systems that pass through CheckFightAbility; soul trial, gang activity and
    /// world boss start inside their own Start methods.
    /// </summary>
    private void StartFight()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        if (_systemType == BattleSystemType.Mission)
        {
            gm.Mission.StartLevel();
        }
        else if (_systemType == BattleSystemType.MemoryRoad)
        {
            gm.MemoryRoadMgr.StartMemoryRoad();
        }
        else if (_systemType == BattleSystemType.Unlimit)
        {
            gm.UnlimitMgr.StartUnlimit();
        }
        else if(_systemType == BattleSystemType.AdvanceTrial)
        {
            gm.AdvanceTrialMgr.StartAdvanceTrial();
        }
    }

    /// <summary>
    /// Starts immediately with the selected fighter; each listed failure is turned into a tip.
    /// </summary>
    private void StartSoulTrial()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        int charactorId = gm.BattlePrepareMgr.SelfFighterId;
        SoulTrialFailType ret = gm.SoulTrialMgr.StartSoulTrial(charactorId);
        if(ret != SoulTrialFailType.Success)
        {
            string warnStr = string.Empty;
            if(ret == SoulTrialFailType.Invalid)
            {
                warnStr = LanUtil.GetLanStr(4206);
            }
            else if (ret == SoulTrialFailType.InSoulTrial)
            {
                warnStr = LanUtil.GetLanStr(2907);
            }
            else if (ret == SoulTrialFailType.HpNotEnough)
            {
                warnStr = LanUtil.GetLanStr(2904);
            }
            Singleton<AlertMgr>.Instance.OpenSimpleTips(warnStr);
        }
    }

    /// <summary>
    /// Each failure result sets its own tip text; for the cooldown case, the configured ActivityCd
    /// is divided by 60 before it is formatted into the message.
    /// </summary>
    private void StartGangActivity()
    {
        StartGangActivityResult startResult = Singleton<GameManager>.Instance.GangActivityMgr.StartGangActivity();
        if(startResult != StartGangActivityResult.Success)
        {
            string warnStr = string.Empty;
            switch(startResult)
            {
                case StartGangActivityResult.ActivityNotOpen:
                    warnStr = LanUtil.GetLanStr(4811);
                    break;
                case StartGangActivityResult.NotEnoughChanllengeChance:
                    warnStr = LanUtil.GetLanStr(4621);
                    break;
                case StartGangActivityResult.ActivityInCD:
                    GangSetting setting = Singleton<ConfigManager>.Instance.GangSetting;
                    warnStr = string.Format(LanUtil.GetLanStr(4810), setting.ActivityCd / 60);
                    break;
                case StartGangActivityResult.AlreadyInBattle:
                    warnStr = LanUtil.GetLanStr(3854);
                    break;
            }
            Singleton<AlertMgr>.Instance.OpenSimpleTips(warnStr);
        }
    }

    /// <summary>
    /// Has no IsOpened check, but it is attached only between UpdateSpecStateAndEvent and close,
    /// and it reacts only for the current system.
    /// </summary>
    private void OnGangAssistFighterRemove(BattleSystemType systemType)
    {
        if (_systemType != systemType)
            return;
        
        AlertMgr alMgr = Singleton<AlertMgr>.Instance;
        alMgr.OpenSimpleTips(LanUtil.GetLanStr(5407));
    }

    private void OnSelfSoulResonanceChange()
    {
        if (_openClosePanel.IsOpened == false)
            return;

        UpdateSelfSoulResonanceList(Singleton<GameManager>.Instance.BattlePrepareMgr.SelfGroup.SoulResonaceList);
    }

    /// <summary>
    /// The resonance block is shown only when the current system supports soul resonance and that
    /// system is open.
    /// </summary>
    private void UpdateSelfSouLResonanceInfo(FighterGroup selfGroup)
    {
        GameManager gm = Singleton<GameManager>.Instance;
        if (SoulResonanceMgr.IsSupport(gm.BattlePrepareMgr.SystemType) && gm.SoulResonanceMgr.IsSystemOpen)
        {
            selfSoulResonanceObj.gameObject.SetActive(true);
            UpdateSelfSoulResonanceList(selfGroup.SoulResonaceList);
        }
        else
        {
            selfSoulResonanceObj.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills icons in order and resets the surplus to empty; with 3 icons and 2 resonances, icons 0
    /// and 1 are filled and icon 2 is reset. Resonances beyond the icon count are not shown.
    /// </summary>
    private void UpdateSelfSoulResonanceList(List<SoulResonance> soulResonanceList)
    {
        for(int i = 0; i < selfSoulResonanceIcoList.Count; ++i)
        {
            SoulResonanceIco soulResonanceIco = selfSoulResonanceIcoList[i];
            if(i < soulResonanceList.Count)
            {
                soulResonanceIco.UpdateSoulResonance(soulResonanceList[i]); 
            }
            else
            {
                soulResonanceIco.ResetEmptySkill();
            }
        }
    }

    public void OpenSoulResonanceSelelctPanel()
    {
        SoulResonanceSelectUtility.Select();
    }
}
