/*
 * Hosts the advance trial boss list, the remaining fight count and the purchase of extra fights. A
 * UIWrapContent reuses AdvanceTrialItem rows, which this panel keeps in wrap order and subscribes
 * to, and each row is filled from the boss config list by its data index. Events from
 * AdvanceTrialMgr refresh the whole list, a single boss row, the rank labels or the fight count,
 * but only while the panel is open. Selecting a boss checks lock, pass and remaining fights before
 * calling SelectBoss and opening the battle panel. The chosen boss is remembered so it can be
 * selected again when trial info is reinitialised.
 */
using UnityEngine;
using System.Collections.Generic;
[RequireComponent(typeof(OpenClosePanel))]
public class AdvanceTrialPanel : MonoBehaviour {
	public UIButton btnHome;
	public UILabel labelBuyCost;
	public UILabel labelLeftTime;
	public UIButton btnBuyTimes;
	public UIWrapContent advanceTrialWrapContent;
	public UIScrollView scrollView;
	
	/// <summary>
	/// Boss id from the last successful selection; 0 means none, and it is reset on every open.
	/// </summary>
	int _curSelectBoss;
	OpenClosePanel _openClosePanel;
	/// <summary>
	/// Rows in wrap order; each one has OnSelect attached as it is collected or added.
	/// </summary>
	List<AdvanceTrialItem> _advanceTrialItemList = new List<AdvanceTrialItem>();
	
	void Awake() {
		// A missing reference only logs in debug builds; Awake still goes on to subscribe
		// everything below.
		if(btnHome == null 
		   || labelBuyCost == null 
		   || labelLeftTime == null 
		   || btnBuyTimes == null 
		   || advanceTrialWrapContent == null 
		   || scrollView == null) {
			if(Global.DEBUG)
				Debug.LogError("AdvanceTrialPanel component not bind!");
		}
		_openClosePanel = GetComponent<OpenClosePanel>();
		_openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
		
		advanceTrialWrapContent.OnInitItemList += OnInitItemList;
		advanceTrialWrapContent.onInitializeItem += OnUpdateItem;
		advanceTrialWrapContent.OnAddItemEvent += OnAddItem;
		
		AdvanceTrialMgr mgr = Singleton<GameManager>.Instance.AdvanceTrialMgr;
		mgr.InitAdvanceTrialInfoEvent += OnInitAdvanceTrialInfo;
		mgr.UpdateAdvanceTrialInfoEvent += OnUpdateAdvanceTrialInfo;
		
		mgr.InitAdvanceTrialRankInfoEvent += OnInitAdvanceTrialRankInfo;
		mgr.UpdateAdvanceTrialRankInfoEvent += OnUpdateAdvanceTrialRankInfo;
		
		mgr.LeftFightTimesChangedEvent += OnLeftTimesChanged;
		
		EventDelegate.Add(btnHome.onClick,OnOpenMainPanel);
		EventDelegate.Add(btnBuyTimes.onClick,OnBuyTimesClick);
	}

	void OnDestroy() {
		if (_openClosePanel != null)
		{
			_openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
		}

		if (advanceTrialWrapContent != null)
		{
			advanceTrialWrapContent.OnInitItemList -= OnInitItemList;
			advanceTrialWrapContent.onInitializeItem -= OnUpdateItem;
			advanceTrialWrapContent.OnAddItemEvent -= OnAddItem;
		}

		var gameMgr = Singleton<GameManager>.Instance;
		if (gameMgr != null)
		{
			gameMgr.AdvanceTrialMgr.InitAdvanceTrialInfoEvent -= OnInitAdvanceTrialInfo;
			gameMgr.AdvanceTrialMgr.UpdateAdvanceTrialInfoEvent -= OnUpdateAdvanceTrialInfo;
			gameMgr.AdvanceTrialMgr.InitAdvanceTrialRankInfoEvent -= OnInitAdvanceTrialRankInfo;
			gameMgr.AdvanceTrialMgr.UpdateAdvanceTrialRankInfoEvent -= OnUpdateAdvanceTrialRankInfo;
			gameMgr.AdvanceTrialMgr.LeftFightTimesChangedEvent -= OnLeftTimesChanged;
		}

		// Detaches OnSelect from every collected row after the manager and wrap subscriptions are
		// removed.
		UnInit();
	}

	private void UnInit()
	{
		for (int i = 0; i < _advanceTrialItemList.Count; i++)
		{
			_advanceTrialItemList[i].SelectEvent -= OnSelect;
		}
	}
	
	void OnPanelStartOpen(object param) {
		_curSelectBoss = 0;
		UpdateLeftTimes();
		UpdateAdvanceTrialList();
	}
	
	void OnInitItemList() {
		_advanceTrialItemList.Clear();
		List<Transform> tranList = advanceTrialWrapContent.ItemList;
		for(int i = 0; i < tranList.Count; ++i){
			Transform item = tranList[i];	
			AdvanceTrialItem aItem = item.GetComponent<AdvanceTrialItem>();
			// Each row's click is routed to OnSelect, so the panel alone decides whether a boss
			// can be entered.
			aItem.SelectEvent += OnSelect;
			_advanceTrialItemList.Add(aItem);
		}
	}
	
	void OnAddItem(Transform item) {
		AdvanceTrialItem aItem = item.GetComponent<AdvanceTrialItem>();
		aItem.SelectEvent += OnSelect;
		_advanceTrialItemList.Add(aItem);
	}
	
	void OnUpdateItem(GameObject go, int wrapIndex, int realIndex) {
		if(_openClosePanel.IsOpened == false)
			return;
		
		List<AdvanceTrialBossConfig> configList = Singleton<ConfigManager>.Instance.AdvanceTrialBossConfig.ConfigList;
		// realIndex indexes the boss config list, so the row at realIndex 2 shows the third
		// configured boss.
		_advanceTrialItemList[wrapIndex].Init(configList[realIndex].Id);
	}
	
	void UpdateAdvanceTrialList() {
		int configCount = Singleton<ConfigManager>.Instance.AdvanceTrialBossConfig.ConfigList.Count;
		// Same refresh rule as the achievement list: 5 configs mean MaxIndex 4, and
		// ForceUpdateItemList is used when that is already set.
		if(advanceTrialWrapContent.MaxIndex == configCount - 1) {
			advanceTrialWrapContent.ForceUpdateItemList();
		}
		else {
			advanceTrialWrapContent.MaxIndex = configCount - 1;
		}
	}
	
	void OnInitAdvanceTrialInfo() {
		if(_openClosePanel.IsOpened == false) {
			return;
		}
		
		UpdateAdvanceTrialList();
		// After the trial info is rebuilt, the remembered boss is selected again in the manager.
		if(_curSelectBoss != 0)
			Singleton<GameManager>.Instance.AdvanceTrialMgr.SelectBoss(_curSelectBoss);
	}
	
	void OnUpdateAdvanceTrialInfo(int advanceTrialId) {
		if(_openClosePanel.IsOpened == false) {
			return;
		}
		
		// The trial id is mapped to its boss and only the row showing that boss is re-initialised;
		// if no row holds it, nothing changes.
		int bossId = AdvanceTrialMgr.GetBossIdByAdvanceTrialId(advanceTrialId);
		AdvanceTrialItem item = FindAdvanceTrialItem(bossId);
		if(item != null) {
			item.Init(bossId);
		}
	}
	
	AdvanceTrialItem FindAdvanceTrialItem(int bossId) {
		for(int i = 0; i < _advanceTrialItemList.Count; ++i) {
			AdvanceTrialItem item = _advanceTrialItemList[i];	
			if(item.BossId == bossId) {
				return item;
			}
		}
		
		return null;
	}
	
	void OnInitAdvanceTrialRankInfo() {
		if(_openClosePanel.IsOpened == false)
			return;
		
		// Rank data arrived for all bosses, so every pooled row refreshes its top-rank labels.
		for(int i = 0; i <_advanceTrialItemList.Count; ++i) {
			_advanceTrialItemList[i].UpdateTopRankInfo();
		}
	}
	
	void OnUpdateAdvanceTrialRankInfo(int advanceTrialId) {
		if(_openClosePanel.IsOpened == false) {
			return;
		}
		
		int bossId = AdvanceTrialMgr.GetBossIdByAdvanceTrialId(advanceTrialId);
		AdvanceTrialItem item = FindAdvanceTrialItem(bossId);
		if(item != null) {
			item.UpdateTopRankInfo();
		}
	}
	
	void OnLeftTimesChanged() {
		if(_openClosePanel.IsOpened == false) {
			return;
		}
		
		UpdateLeftTimes();
	}
	
	void UpdateLeftTimes() {
		AdvanceTrialMgr mgr = Singleton<GameManager>.Instance.AdvanceTrialMgr;
		int leftFightTimes = mgr.LeftFightTimes;
		labelLeftTime.text = string.Format(LanUtil.GetLanStr(45),leftFightTimes);
		// The buy button is enabled only once no fights are left, e.g. 0 left enables it and 1
		// left disables it.
		btnBuyTimes.isEnabled = leftFightTimes == 0;

		labelBuyCost.text = string.Format(LanUtil.GetLanStr(2513), mgr.BuyTimesCost);
	}
	
	/// <summary>
	/// The checks run in order: locked, already passed, then no fights left. The first failure
	/// shows its tip and stops.
	/// </summary>
	void OnSelect(int bossId) {
		AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
		AdvanceTrialMgr mgr = Singleton<GameManager>.Instance.AdvanceTrialMgr;
		bool hasUnLocked = mgr.IsBossUnLocked(bossId);
		if(hasUnLocked == false) {
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(105514));
			return;
		}
		
		bool hasPassed = mgr.IsBossPassed(bossId);
		if(hasPassed == true) {
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(105515));
			return;
		}
		
		int leftTimes = mgr.LeftFightTimes;
		if(leftTimes <= 0) {
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(2506));
			return;
		}		
		
		bool canSelect = mgr.SelectBoss(bossId);
		if(canSelect == true) {
			// The manager's CurBossId is stored rather than the argument, keeping the panel in
			// step with what the manager accepted.
			_curSelectBoss = mgr.CurBossId;
			// Opens the battle panel with this panel passed as the last argument.
			Singleton<UIManager>.Instance.OpenPanel(PanelType.SingleBattlePanel, false, null, _openClosePanel);	
		}
	}

	void OnBuyTimesClick()
	{
		AddAdvanceTrialTimes(true);
	}

	void AddAdvanceTrialTimes(bool showPromoteVip) {
		GameManager gameMgr = Singleton<GameManager>.Instance;
		AdvanceTrialMgr mgr = gameMgr.AdvanceTrialMgr;
		int curLeftBuyTimes = mgr.LeftBuyTimes;
		AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
		// With purchases left, a confirmation dialog shows the cost and the remaining purchase
		// count; with none left, only a tip appears.
		if(curLeftBuyTimes > 0) {
			int soulCost = mgr.BuyTimesCost;
			alertMgr.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(105516), soulCost, curLeftBuyTimes),
			                          OnAddMemoryRoadTimesCallBack);
		} else {
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(105517));
		}
	}

	void OnAddMemoryRoadTimesCallBack(bool yesOrNo)
	{
		// Declining does nothing. After a purchase, only the NotEnoughSoul result is handled here,
		// with a recharge notice.
		if (yesOrNo == false) return;

		BuyAdvanceTrialTimesResult result = Singleton<GameManager>.Instance.AdvanceTrialMgr.BuyAdvanceTrialTimes();
		if (result == BuyAdvanceTrialTimesResult.NotEnoughSoul)
		{
			Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
		}
	}
	
	void OnOpenMainPanel()
	{
		// Closing goes through the main scene UI manager and is skipped when none exists.
		MainSceneUIManager mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
		if(mainSceneUIMgr != null){
			mainSceneUIMgr.ClosePanel(PanelType.AdvanceTrialPanel);
		}
	}
}
