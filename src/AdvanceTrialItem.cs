/*
 * Shows one boss of the advance trial list: its name, its newest level, and either a passed mark
 * or the recommended fight ability. When unlocked it shows star progress and portraits, and when
 * locked it shows a locked image with the unlock condition; the top-ranked player is shown in both
 * cases. Init stores the boss id and pulls every value from static AdvanceTrialMgr lookups and
 * from the game's AdvanceTrialMgr instance. UpdateTopRankInfo can also run alone when only rank
 * data changes. A click raises SelectEvent with the stored id so the panel can decide what to do.
 */
using UnityEngine;

public class AdvanceTrialItem : MonoBehaviour {
	/// <summary>
	/// Raised by OnClick with this row's boss id; the panel subscribes to it.
	/// </summary>
	public event Callback<int> SelectEvent;
	public PortraitController bossImg;
	public PortraitController bossBack;
	public GameObject pass;
	public UILabel labelAdvanceTrialName;
	public UILabel labelAdvanceTrialLevel;
	public UISprite advanceTrialNameRoot;
	public UILabel labelRecommendFightAbility;
	
	public UILabel labelTopRankPlayerName;
	public UILabel labelAdvanceTrialProgress;
	public GameObject hasTopAdvanceTrial;
	public GameObject noTopAdvanceTrial;
	public UILabel labelActiveCondition;
	
	public GameObject bossUnLockRoot;
	public GameObject bossLockRoot;
	public PortraitController lockedImg;
	
	/// <summary>
	/// Boss shown by this row, set by Init; the panel searches rows by this value.
	/// </summary>
	int _bossId;
	
	public int BossId { get { return _bossId; } }
	
	void Awake() {
		// Only logs an error in debug builds when a reference is missing; the method has nothing
		// else to do.
		if(bossImg == null || 
			bossBack == null || 
			pass == null || 
			labelAdvanceTrialName == null || 
			bossLockRoot == null || 
			labelRecommendFightAbility == null ||
			labelAdvanceTrialLevel == null || 
			advanceTrialNameRoot == null ||
			labelTopRankPlayerName == null ||
			labelAdvanceTrialProgress == null ||
			bossUnLockRoot == null ||
			hasTopAdvanceTrial == null ||
			noTopAdvanceTrial == null ||
			labelActiveCondition == null ||
			lockedImg == null) {
			if(Global.DEBUG)
				Debug.LogError("AdvanceTrialItem component not bind!");
			return;
		}
	}
	
	public void Init(int id) {
		_bossId = id;
		AdvanceTrialBossConfig config = AdvanceTrialMgr.GetAdvanceTrialBossConfig(_bossId);
		labelAdvanceTrialName.text = LanUtil.GetLanStr(config.LevelName);
		
		AdvanceTrialMgr mgr = Singleton<GameManager>.Instance.AdvanceTrialMgr;
		
		// The newest trial id drives both the level label and the recommended fight ability shown
		// below.
		int newestAdvanceTrialId = mgr.GetNewestAdvanceTrialId(_bossId);
		int levelIndex = AdvanceTrialMgr.GetLevelIndexByAdvanceTrialId(newestAdvanceTrialId);
		labelAdvanceTrialLevel.text = string.Format(LanUtil.GetLanStr(2419), levelIndex);
		
		bool isBossPass = mgr.IsBossPassed(_bossId);
		if(isBossPass) {
			pass.SetActive(true);
			labelRecommendFightAbility.gameObject.SetActive(false);
		} else {
			pass.SetActive(false);
			labelRecommendFightAbility.gameObject.SetActive(true);
			float recommendFightAbility = AdvanceTrialMgr.GetRecommendFightAbility(newestAdvanceTrialId);
			// The ability is rounded up for display, e.g. 1234.2 is shown as 1235.
			labelRecommendFightAbility.text = string.Format(LanUtil.GetLanStr(3838),Mathf.CeilToInt(recommendFightAbility));
		}
		
		bool isUnLocked = mgr.IsBossUnLocked(_bossId);
		if(isUnLocked) {
			bossLockRoot.SetActive(false);
			bossUnLockRoot.SetActive(true);
			int rewardedStarCount = mgr.GetRewardedStarCount(_bossId);
			int totalStarCount = AdvanceTrialMgr.GetTotalStarCount(_bossId);
			// Progress is formatted from the stars already rewarded and the boss's total star
			// count.
			labelAdvanceTrialProgress.text = string.Format(LanUtil.GetLanStr(101503),rewardedStarCount,totalStarCount);
			bossBack.SetPortrait(PortraitController.ResourceConfigType.ResourceConfig,ResourceConfig.ResourceType.None,config.BackId,0,0);
			bossImg.SetPortraitByCharacterId(config.Opponent,1,false);
		} else {
			bossLockRoot.SetActive(true);
			bossUnLockRoot.SetActive(false);
			int lockedImageId = AdvanceTrialMgr.GetAdvanceTrialSetting().LockedImage;
			lockedImg.SetPortrait(PortraitController.ResourceConfigType.ResourceConfig,ResourceConfig.ResourceType.None,lockedImageId,0,0);
			
			// ActiveCondition holds a trial id. It is turned into the name of the boss that owns
			// it and that trial's level index, and both are formatted into the condition text.
			int activeCondition = config.ActiveCondition;
			int needBossId = AdvanceTrialMgr.GetBossIdByAdvanceTrialId(activeCondition);
			AdvanceTrialBossConfig needBossConfig = AdvanceTrialMgr.GetAdvanceTrialBossConfig(needBossId);
			string needBossName = LanUtil.GetLanStr(needBossConfig.LevelName);
			int needLevelIndex = AdvanceTrialMgr.GetLevelIndexByAdvanceTrialId(activeCondition);
			string needLevelName = string.Format(LanUtil.GetLanStr(2419), needLevelIndex);
			labelActiveCondition.text = string.Format(LanUtil.GetLanStr(105513), needBossName,needLevelName);
		}
		
		UpdateTopRankInfo();
	}
	
	/// <summary>
	/// Without rank info the placeholder is shown; otherwise the top player's name and the level
	/// index of their trial are shown.
	/// </summary>
	public void UpdateTopRankInfo() {
		AdvanceTrialMgr mgr = Singleton<GameManager>.Instance.AdvanceTrialMgr;
		AdvanceTrialRankInfo rankInfo = mgr.GetRankInfo(_bossId);
		if(rankInfo == null) {
			hasTopAdvanceTrial.SetActive(false);
			noTopAdvanceTrial.SetActive(true);	
		} else {
			hasTopAdvanceTrial.SetActive(true);
			noTopAdvanceTrial.SetActive(false);
			int levelIndex = AdvanceTrialMgr.GetLevelIndexByAdvanceTrialId(rankInfo.AdvanceTrialId);
			labelTopRankPlayerName.text = string.Format(LanUtil.GetLanStr(4856),rankInfo.PlayerName,levelIndex);
		}
	}
	
	public void OnClick() {	
		if(SelectEvent != null) {
			SelectEvent(_bossId);
		}
	}
}
