/*
 * Drives the destiny screen: the player and monster portraits, the fight power labels, the refresh
 * counter and cost, the mop button and the fight button. It also hosts two child panels, the
 * character list and the difficulty picker, which take turns: when one finishes closing while this
 * panel is open, the other opens. Init subscribes to events on the GameManager's managers, and
 * OnDestroy removes each of those += subscriptions. Opening the screen either requests destiny
 * info or, if some is cached, runs OnDestinyInfoChanged. Starting a fight passes through a chain
 * of checks and yes/no dialogs before an effect plays and a timer starts the fight.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class DestinyPanel : MonoBehaviour
{
    #region 对象绑定

	public PortraitController monsterCharacter;
	public PortraitController selfCharacter;
	public UIPlayTween hideSelfCharacter;
	public UISprite selfFightPowerSpr;
	public UILabel selfFightPowerLabel;
	public UILabel recommendFightPowerLabel;
	public ItemIconInfo lockCharacter;
	public AssistFightCharacter assistFightCharacter;
	public AssistSkillChange assistSkillChange;
	public UIEventTrigger soulResonance;
	public List<SoulResonanceIco> selfSoulResonanceIcoList;

	public UIButton btnHome;
	public UILabel labSoulCost;
	public UILabel labRefreshTime;
	public UILabel labelRefreshLeftTimes;
	public OpenClosePanel difficultyPanel;
	public OpenClosePanel characterPanel;
	public UIButton btnRefresh;
	public UIButton btnGotoFight;
	public UIButton btnMop;
	public OneTimeEffect startFightFx;
    #endregion

	private OpenClosePanel _openClosePanel;
	private DestinyCharacterPanel _characterPanel;
	/// <summary>
	/// Delay handed to TimerEventMgr, with unscaled time, between playing startFightFx and calling
	/// StartFight.
	/// </summary>
	public int effectTime = 2;

	void Start()
	{
		Init();
	}

	private void OnDestroy()
	{
		// These null checks cover a destroy that happens before Init has bound anything.
		if (_openClosePanel != null)
		{
			_openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
		}

		if (characterPanel != null)
		{
			characterPanel.OnCloseFinishedEvent -= OnCharacterCloseFinished;
		}

		if (difficultyPanel != null)
		{
			difficultyPanel.OnCloseFinishedEvent -= OnDifficultyCloseFinished;
		}

		GameManager gameMgr = Singleton<GameManager>.Instance;
		if (gameMgr != null)
		{
			// Each manager handler added in Init is removed here so that the managers stop calling
			// into a destroyed panel.
			gameMgr.DestinyMgr.DestinyInfoChangedEvent -= OnDestinyInfoChanged;
			gameMgr.DestinyMgr.OnRefreshTimesChangedEvent -= OnRefreshTimesChanged;
			gameMgr.DestinyMgr.OnDestinyTickEvent -= OnDestinyTick;
			gameMgr.DestinyMgr.MopEnabledChangedEvent -= OnMopEnabledChanged;
			gameMgr.DestinyMgr.MopFinishedEvent -= OnMopFinished;

			gameMgr.AssistCharacterMgr.OnAssitFightCharacterChangeEvent -= OnAssitFightCharacterChange;
			
			gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;

			gameMgr.BattlePrepareMgr.OnSelfSoulResonanceChangeEvent -= OnSelfSoulResonanceChange;
		}
	}

	private void Init()
	{
		// The check only logs, and only when Global.DEBUG is set; Init still goes on.
		if (btnHome == null || btnRefresh == null || btnGotoFight == null || characterPanel == null || 
		    startFightFx == null || labSoulCost == null || labRefreshTime == null || difficultyPanel == null ||
		    labelRefreshLeftTimes == null || recommendFightPowerLabel == null || btnMop == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogError("(DestinyPanel)Bind Error: bind objects can not be null.");
			}
		}

		_openClosePanel = GetComponent<OpenClosePanel>();
		// Used to refresh the character list in place when characterPanel is already open.
		_characterPanel = characterPanel.GetComponent<DestinyCharacterPanel>();
		_openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

		// Together these two handlers make the character and difficulty panels alternate.
		characterPanel.OnCloseFinishedEvent += OnCharacterCloseFinished;
		difficultyPanel.OnCloseFinishedEvent += OnDifficultyCloseFinished;

		EventDelegate.Add(btnHome.onClick, OnOpenMainPanel);
		EventDelegate.Add(btnRefresh.onClick, OnRefresh);
		EventDelegate.Add(btnGotoFight.onClick, OnStartDestiny);
		EventDelegate.Add(btnMop.onClick, OnMopDestiny);
		// Character views refresh once the hide tween on the player portrait has finished.
		EventDelegate.Add(hideSelfCharacter.onFinished, OnDestinyCharacterChanged);
		EventDelegate.Add(soulResonance.onClick, OpenSoulResonanceSelelctPanel);

		var gameMgr = Singleton<GameManager>.Instance;
		gameMgr.DestinyMgr.OnRefreshTimesChangedEvent += OnRefreshTimesChanged;
		gameMgr.DestinyMgr.DestinyInfoChangedEvent += OnDestinyInfoChanged;
		gameMgr.DestinyMgr.OnDestinyTickEvent += OnDestinyTick;
		gameMgr.DestinyMgr.MopEnabledChangedEvent += OnMopEnabledChanged;
		gameMgr.DestinyMgr.MopFinishedEvent += OnMopFinished;

		gameMgr.AssistCharacterMgr.OnAssitFightCharacterChangeEvent += OnAssitFightCharacterChange;

		gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
		gameMgr.BattlePrepareMgr.OnSelfSoulResonanceChangeEvent += OnSelfSoulResonanceChange;
	}

	private void OnDifficultyCloseFinished()
	{
		// The guard stops a child panel from reopening while the whole screen is closing.
		if (!_openClosePanel.IsOpened)
		{
			return;
		}

		characterPanel.OpenPanel();
	}

	private void OnCharacterCloseFinished()
	{
		if (!_openClosePanel.IsOpened)
		{
			return;
		}

		difficultyPanel.OpenPanel();
	}

	private void OnDestinyTick()
	{
		if (!_openClosePanel.IsOpened)
		{
			return;
		}

		var destiny = Singleton<GameManager>.Instance.DestinyMgr;
		float leftTime = destiny.RefreshLeftTime;
		string timeStr = leftTime.TimeToString2();
		labRefreshTime.text = string.Format(LanUtil.GetLanStr(3304), timeStr);
	}

	private void UpdateCharacterInfo()
	{
		GameManager g = Singleton<GameManager>.Instance;
		DestinyMgr destinyMgr = g.DestinyMgr;
		DestinyFightConfig curFightConfig = DestinyMgr.GetDestinyFightConfig(destinyMgr.CharacterId, destinyMgr.FightDifficult);
		// With no config for the current character and difficulty, the views keep what they showed
		// before.
		if (curFightConfig == null)
		{
			return;
		}

		MainPlayer mainPlayer = g.MainPlayer;
		int stage = 0;
		bool hasCharacter = mainPlayer.IsCharacterUnlocked(curFightConfig.CharacterID);
		// A locked character shows its pieces item with the owned count against PiecesCount, and
		// its fight power is hidden. Stage stays 0 and !hasCharacter is passed to the portrait.
		if (!hasCharacter)
		{
			lockCharacter.gameObject.SetActive(true);

			var config = Singleton<ConfigManager>.Instance.Character.GetConfigById(curFightConfig.CharacterID);
			var itemInfo = g.ItemMgr.GetItemInfo(config.PiecesId);
			// With no item info, the owned count is 0.
			int count = itemInfo != null ? itemInfo.ItemCount : 0;
			lockCharacter.SetItem(IconSystemId.Item, config.PiecesId, count, config.PiecesCount, null, 0);

			selfFightPowerSpr.gameObject.SetActive(false);
		}
		else
		{
			lockCharacter.gameObject.SetActive(false);
			selfFightPowerSpr.gameObject.SetActive(true);

			Character character = mainPlayer.GetCharacterById(curFightConfig.CharacterID);
			stage = character.Stage;
			// Rounds up, so 1234.2 shows 1235.
			selfFightPowerLabel.text = Mathf.CeilToInt(character.FightAbility).ToString();
		}

		selfCharacter.SetPortraitByCharacterId(curFightConfig.CharacterID, stage, !hasCharacter);

		int[] monsterIdList = curFightConfig.MonsterID;
		// Only the first monster id gets a portrait; with an empty list the old portrait stays.
		if (monsterIdList.Length > 0)
		{
			monsterCharacter.SetPortraitByCharacterId(monsterIdList[0], 0, false);
		}

		recommendFightPowerLabel.text = string.Format(LanUtil.GetLanStr(3838), curFightConfig.RecommendFightAbility);
	}

	private void OnAssitFightCharacterChange(BattleSystemType systemType)
	{
		if (systemType != BattleSystemType.Destiny)
		{
			return;
		}

		UpdateAssistFightCharacterInfo();
	}

	private void UpdateAssistFightCharacterInfo()
	{
		GameManager gameMgr = Singleton<GameManager>.Instance;
		MainPlayer mainPlayer = gameMgr.MainPlayer;

		DestinyMgr destinyMgr = gameMgr.DestinyMgr;
		// This runs after UpdateCharacterInfo in OnDestinyCharacterChanged, so the fight power
		// written here for an unlocked character replaces the one written there.
		if (!mainPlayer.IsCharacterUnlocked(destinyMgr.CharacterId))
		{
			assistFightCharacter.gameObject.SetActive(false);
			assistSkillChange.gameObject.SetActive(false);
		}
		else
		{
			float fightPower = DestinyMgr.GetCharacterFightAbility(destinyMgr.CharacterId);
			selfFightPowerLabel.text = Mathf.CeilToInt(fightPower).ToString();

			assistFightCharacter.gameObject.SetActive(true);
			assistFightCharacter.SetFightSystem(BattleSystemType.Destiny);

			SystemGlobalConfig config = SystemGlobalConfigs.GetSystemGlobalConfig(BattleSystemType.Destiny);
			// The assist skill widget needs both GirlMgr's system unlocked and AssistSkill == 1 in
			// the destiny config.
			if (gameMgr.GirlMgr.IsSystemUnlock && config.AssistSkill == 1)
			{
				assistSkillChange.gameObject.SetActive(true);
				assistSkillChange.UpdateAssistSkill();
			}
			else
			{
				assistSkillChange.gameObject.SetActive(false);
			}
		}
	}

	private void OnSelfSoulResonanceChange()
	{
		if (!_openClosePanel.IsOpened)
		{
			return;
		}

		GameManager gameMgr = Singleton<GameManager>.Instance;
		MainPlayer mainPlayer = gameMgr.MainPlayer;

		DestinyMgr destinyMgr = gameMgr.DestinyMgr;
		// A locked character hides soul resonance. Otherwise visibility depends on
		// SoulResonanceMgr.IsSystemOpen.
		if (!mainPlayer.IsCharacterUnlocked(destinyMgr.CharacterId))
		{
			soulResonance.gameObject.SetActive(false);
		}
		else
		{
			UpdateSelfSouLResonanceInfo();
		}
	}

	private void UpdateSelfSouLResonanceInfo()
	{
		GameManager gameMgr = Singleton<GameManager>.Instance;
		if (gameMgr.SoulResonanceMgr.IsSystemOpen)
		{
			soulResonance.gameObject.SetActive(true);

			var soulResonanceList = gameMgr.BattlePrepareMgr.SelfGroup.SoulResonaceList;
			UpdateSelfSoulResonanceList(soulResonanceList);
		}
		else
		{
			soulResonance.gameObject.SetActive(false);
		}
	}

	private void UpdateSelfSoulResonanceList(List<SoulResonance> list)
	{
		// Icons are filled in order, and those past the list are reset. With 3 icons and 1
		// resonance, icon 0 is updated and icons 1 and 2 are reset; list entries beyond the icon
		// count are not shown.
		for (int i = 0; i < selfSoulResonanceIcoList.Count; i++)
		{
			if (i < list.Count)
			{
				selfSoulResonanceIcoList[i].UpdateSoulResonance(list[i]);
			}
			else
			{
				selfSoulResonanceIcoList[i].ResetEmptySkill();
			}
		}
	}

	private void OpenSoulResonanceSelelctPanel()
	{
		SoulResonanceSelectUtility.Select();
	}

	private void OnMopDestiny()
	{
		AlertMgr alert = Singleton<AlertMgr>.Instance;
		
		// Each failure status maps to a tip. Any other status, such as success, shows nothing
		// here; rewards come later through MopFinishedEvent.
		StartDestinyResult status = Singleton<GameManager>.Instance.DestinyMgr.MopDestiny();
		if (status == StartDestinyResult.HealthNotEnough)
		{
			alert.NoticeExchangeHealth();
		}
		else if (status == StartDestinyResult.LevelNotEnough)
		{
			DestinyMgr destinyMgr = Singleton<GameManager>.Instance.DestinyMgr;
			DestinyFightConfig curFightConfig = DestinyMgr.GetDestinyFightConfig(destinyMgr.CharacterId, destinyMgr.FightDifficult);
			
			alert.OpenSimpleTips(string.Format(LanUtil.GetLanStr(3306), curFightConfig.LevelNeed), null);
		}
		else if (status == StartDestinyResult.CharacterLock)
		{
			alert.OpenSimpleTips(LanUtil.GetLanStr(3305), null);
		}
		else if (status == StartDestinyResult.IsFinished)
		{
			alert.OpenSimpleTips(LanUtil.GetLanStr(3303), null);
		}
		else if (status == StartDestinyResult.DifficultyNotPassed)
		{
			alert.OpenSimpleTips(LanUtil.GetLanStr(6586), null);
		}
	}

	private void OnMopEnabledChanged()
	{
		if (!_openClosePanel.IsOpened)
		{
			return;
		}

		UpdateMopInfo();
	}

	private void UpdateMopInfo()
	{
		DestinyMgr destinyMgr = Singleton<GameManager>.Instance.DestinyMgr;
		btnMop.gameObject.SetActive(destinyMgr.IsMopEnabled);
	}

	private void OnMopFinished()
	{
		if (!_openClosePanel.IsOpened)
		{
			return;
		}

		List<MopReward> mopRewardList = Singleton<GameManager>.Instance.DestinyMgr.MopRewardList;
		// Only the first MopReward is shown; an empty list logs a warning in debug and returns.
		if (mopRewardList.Count == 0)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("mopRewardList is empty!");
			}
			return;
		}

		UIManager uiMgr = Singleton<UIManager>.Instance;
		// If RewardPanel cannot be opened, the reward is not filled in.
		if (uiMgr.OpenPanel(PanelType.RewardPanel, false, null, null))
		{
			OpenClosePanel open = uiMgr.GetPanel(PanelType.RewardPanel);
			RewardPanel rewardPanel = open.GetComponent<RewardPanel>();
			rewardPanel.UpdateReward(mopRewardList[0].GetRewardInfo(), null, null, false);
		}
	}

	private void OnStartDestiny()
	{
		HotSpringMgr hotSpringMgr = Singleton<GameManager>.Instance.HotSpringMgr;
		// With the hot spring open and no spring buff, a dialog asks first. Yes goes to the spring
		// system, and no continues with StartDestiny through GotoSpringCallBack.
		if (hotSpringMgr.IsHotSpringOpen && !hotSpringMgr.HasSpringBuff)
		{
			Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(4024), GotoSpringCallBack, LanUtil.GetLanStr(4026), LanUtil.GetLanStr(4025), false);
		}
		else
		{
			StartDestiny();
		}
	}

	private void GotoSpringCallBack(bool yesOrNo)
	{
		if (yesOrNo)
		{
			MainSceneUIManager main = SceneSingleton<MainSceneUIManager>.Instance;
			if (main != null)
			{
				TargetSystem targetSystem = new TargetSystem();
				targetSystem.systemType = (int)SystemType.Spring;
				main.OpenTargetSystem(targetSystem);
			}
		}
		else
		{
			StartDestiny();
		}
	}

	private void CheckFightAbility()
	{
		DestinyMgr destinyMgr = Singleton<GameManager>.Instance.DestinyMgr;
		DestinyFightConfig curFightConfig = DestinyMgr.GetDestinyFightConfig(destinyMgr.CharacterId, destinyMgr.FightDifficult);
	    // The threshold is a percent from global setting 1. The gap is (recommended − own) / own.
	    // Recommended 12000 against own 10000 gives 0.2, which with a setting of 20 meets 0.2 and
	    // asks for confirmation. An own ability of 0 with a positive recommendation gives float
	    // infinity, which also asks.
	    int differenceRatioPercent = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).FightAbilityDifference;
	    float destinyFightAbility = DestinyMgr.GetCharacterFightAbility(destinyMgr.CharacterId);
        float differenceRatio = (curFightConfig.RecommendFightAbility - destinyFightAbility) / destinyFightAbility;
	    float differenceRatioRecord = differenceRatioPercent / 100f;
	    if (differenceRatio >= differenceRatioRecord)
		{
		    Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(3853), CheckFightAbilityCallBack, null, null, true);
		}
		else
		{
			ReadyGoFightWithEffect();
		}
	}

	private void CheckFightAbilityCallBack(bool yesOrNo)
	{
		// Declining the warning cancels the fight; accepting goes on to the effect and timer.
		if (!yesOrNo)
		{
			return;
		}

		ReadyGoFightWithEffect();
	}

	private void StartDestiny()
	{
		AlertMgr alert = Singleton<AlertMgr>.Instance;

		DestinyMgr destinyMgr = Singleton<GameManager>.Instance.DestinyMgr;
		// Each failure status shows its tip. Only Success continues, first through the assist
		// checks when SupportCharacter == 1, then through CheckFightAbility.
		StartDestinyResult status = destinyMgr.CanStartDestiny();
		if (status == StartDestinyResult.NotOpen)
		{
			alert.OpenSimpleTips(LanUtil.GetLanStr(4206), null);
		}
		else if (status == StartDestinyResult.HealthNotEnough)
		{
			alert.NoticeExchangeHealth();
		}
		else if (status == StartDestinyResult.LevelNotEnough)
		{
			DestinyFightConfig curFightConfig = DestinyMgr.GetDestinyFightConfig(destinyMgr.CharacterId, destinyMgr.FightDifficult);
			alert.OpenSimpleTips(string.Format(LanUtil.GetLanStr(3306), curFightConfig.LevelNeed), null);
		}
		else if (status == StartDestinyResult.CharacterLock)
		{
			alert.OpenSimpleTips(LanUtil.GetLanStr(3305), null);
		}
		else if (status == StartDestinyResult.IsFinished)
		{
			alert.OpenSimpleTips(LanUtil.GetLanStr(3303), null);
		}
		else if(status == StartDestinyResult.Success)
		{
			SystemGlobalConfig config = SystemGlobalConfigs.GetSystemGlobalConfig(BattleSystemType.Destiny);
			if (config.SupportCharacter == 1)
			{
				GameManager gameMgr = Singleton<GameManager>.Instance;
				// If an assist character still has to be set, the flow stops at a dialog;
				// OnAssistFightNotice decides what happens next.
				if (gameMgr.AssistCharacterMgr.IsNeedSetAssistCharacter(BattleSystemType.Destiny))
				{
					alert.OpenYesOrNoPanel(LanUtil.GetLanStr(5404), OnAssistFightNotice, LanUtil.GetLanStr(5405), LanUtil.GetLanStr(5406), false);
					return;
				}

				int costHand = 0;
				// costHand receives the amount shown in the tip. Accepting opens the gold
				// exchange, and the fight does not start.
				if (!gameMgr.AssistCharacterMgr.CanAffordAssistCharacter(out costHand))
				{
					Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(5410), costHand), OpenGoldHand, LanUtil.GetLanStr(2102), null, true);
					return;
				}
			}

			CheckFightAbility();
		}
	}

	private void OnAssistFightNotice(bool yesOrNo)
	{
		// No skips setting an assist and continues to the fight power check. Yes opens the assist
		// panel and ends this flow.
		if (!yesOrNo)
		{
			CheckFightAbility();
		}
		else
		{
			Singleton<UIManager>.Instance.OpenPanel(PanelType.AssistCharacterPanel, false, null, null);
		}
	}

	private void ReadyGoFightWithEffect()
	{
		// StartFight is scheduled only when startFightFx is bound. The timer is added, the effect
		// plays, and effectTime later StartFight runs.
		if (startFightFx != null)
		{
            Singleton<TimerEventMgr>.Instance.Add(effectTime, StartFight, TimeType.Unscaled);
			startFightFx.PlayEffect();
		}
	}

	private void PrepareFight()
	{
		GameManager gameMgr = Singleton<GameManager>.Instance;
		DestinyMgr destinyMgr = gameMgr.DestinyMgr;
		DestinyFightConfig curFightConfig = DestinyMgr.GetDestinyFightConfig(destinyMgr.CharacterId, destinyMgr.FightDifficult);
		int[] monsterIdList = curFightConfig.MonsterID;
		int theMonsterId = 0;
		// Battle preparation uses the first monster id. An empty list logs a warning in debug and
		// leaves the preparation untouched.
		if (monsterIdList.Length > 0)
		{
			theMonsterId = monsterIdList[0];
		}
		else
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("empty monsterIdList");
			}
			return;
		}

		// This call runs before the view updates in OnDestinyCharacterChanged, and those later
		// read BattlePrepareMgr.SelfGroup.
		gameMgr.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.Destiny, destinyMgr.CharacterId, theMonsterId, null);
	}

	private void StartFight()
	{
		Singleton<GameManager>.Instance.DestinyMgr.StartDestiny();
	}

	private void OpenGoldHand(bool yesOrNo)
	{
		if (yesOrNo)
		{
			Singleton<AlertMgr>.Instance.OpenExchangePanel(ExchangeType.ExchangeGold);
		}
	}

	private void OnRefreshTimesChanged()
	{
		// Unlike most handlers here, this one is not gated on the panel being open.
		DestinyMgr destinyMgr = Singleton<GameManager>.Instance.DestinyMgr;

		labelRefreshLeftTimes.text = string.Format(LanUtil.GetLanStr(3309), destinyMgr.RefreshTimesLeft, destinyMgr.MaxRefreshTimes);
		labSoulCost.text = string.Format(LanUtil.GetLanStr(3301), destinyMgr.CurRefreshCost);

		UpdateLabelRefreshCostColor();
	}

	private void OnPlayerAttributeChanged(PlayerAttributeType type, int changeValue)
	{
		if (!_openClosePanel.IsOpened || type != PlayerAttributeType.Soul)
		{
			return;
		}

		UpdateLabelRefreshCostColor();
	}

	private void UpdateLabelRefreshCostColor()
	{
		GameManager gameMgr = Singleton<GameManager>.Instance;
		ColorConfig color = Singleton<ColorConfig>.Instance;

		int curSoul = gameMgr.MainPlayer.PlayerInfo.Soul;
		// Colour id 0 is used when soul covers CurRefreshCost, and 14 otherwise; soul 50 against a
		// cost of 80 picks 14.
		int colorId = (curSoul >= gameMgr.DestinyMgr.CurRefreshCost) ? 0 : 14;
		labSoulCost.color = color.GetColor(colorId);
	}

	private void OnDestinyInfoChanged()
	{
		if (!_openClosePanel.IsOpened)
		{
			return;
		}

		// Closing the difficulty panel fires OnDifficultyCloseFinished when the close completes.
		// An already open character panel only has its list refreshed.
		difficultyPanel.ClosePanel();

		if (!characterPanel.IsOpened)
		{
			characterPanel.OpenPanel();
		}
		else
		{
			_characterPanel.UpdateCharacterList();
		}

		OnRefreshTimesChanged();

		// The character views are refreshed directly here, without waiting for the hide tween.
		OnDestinyCharacterChanged();
	}

	private void OnDestinyCharacterChanged()
	{
		PrepareFight();

		UpdateCharacterInfo();
		UpdateAssistFightCharacterInfo();
		OnSelfSoulResonanceChange();
	}

	private void OnPanelStartOpen(object param)
	{
		MainSceneUIManager.SetCurSystem(SystemType.Destiny, 0, 0);

		DestinyMgr destinyMgr = Singleton<GameManager>.Instance.DestinyMgr;
		// With nothing cached, destiny info is requested, and the views fill in when
		// DestinyInfoChangedEvent reaches OnDestinyInfoChanged.
		if (destinyMgr.DestinyInfos.Count == 0)
		{
			destinyMgr.ReqDestinyInfo();
		}
		else
		{
			OnDestinyInfoChanged();
		}

		UpdateMopInfo();
	}

	private void OnOpenMainPanel()
	{
		MainSceneUIManager main = SceneSingleton<MainSceneUIManager>.Instance;
		if (main != null)
		{
			main.ClosePanel(PanelType.DestinyPanel);
		}
	}

	private void OnRefresh()
	{
		DestinyMgr destinyMgr = Singleton<GameManager>.Instance.DestinyMgr;
		AlertMgr alert = Singleton<AlertMgr>.Instance;
		// If refreshes remain, a confirm dialog shows CurRefreshCost. If none remain, the tip is
		// chosen from the VIP refresh privilege: its function value is 0, it is at its maximum, or
		// neither.
		if (destinyMgr.RefreshTimesLeft > 0)
		{
			alert.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(3310), destinyMgr.CurRefreshCost), RefreshDestiny, null, null, true);
		}
		else
		{
			string prompt = string.Empty;
			PrivilegeInfo info = Singleton<GameManager>.Instance.VipMgr.GetVipInfo(PrivilegeID.DetinyRefreshTimes);
			if (info.GetFunctionValue() == 0)
			{
				prompt = LanUtil.GetLanStr(6526);
			}
			else if (info.IsMaxValue())
			{
				prompt = LanUtil.GetLanStr(3308);
			}
			else
			{
				prompt = LanUtil.GetLanStr(6525);
			}
			alert.OpenSimpleTips(prompt, null);
		}
	}

	private void RefreshDestiny(bool yesOrNo)
	{
		if (!yesOrNo)
		{
			return;
		}

		DestinyMgr destinyMgr = Singleton<GameManager>.Instance.DestinyMgr;
		RefreshDestinyResult refreshStatus = destinyMgr.ReqDestinyRefresh();

		AlertMgr alert = Singleton<AlertMgr>.Instance;
		// Only the not-enough-soul result raises an alert here; any other result shows nothing.
		if (refreshStatus == RefreshDestinyResult.NotEnoughSoulRefresh)
		{
			alert.NoticeRechargeSoul();
		}
	}
}
