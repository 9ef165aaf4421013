/*
 * Shows the current gang activity's damage ranking in a recycled wrap list. On open it sets the
 * wrap content's MaxIndex to the record count minus one, or forces a refresh when that count is
 * unchanged, and then resets the scroll. The wrap content reports its item transforms through
 * OnInitItemList and OnAddItem, which keep a matching list of row components. It requests row
 * contents through OnUpdateItemList, passing a slot index and a data index.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class DamageRankingPanel : MonoBehaviour {

	public UIButton closeBtn;

    public UIScrollView scrollView;
	public UIWrapContent damageRankingContent;

	OpenClosePanel _selfOpenClosePanel;
	/// <summary>
	/// Indexed by wrapIndex, so its order must match the wrap content's ItemList.
	/// </summary>
	List<DamageRankingInfo> _rankingInfoList = new List<DamageRankingInfo>();	

	void Awake() {
		_selfOpenClosePanel = GetComponent<OpenClosePanel>();
		_selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;

		damageRankingContent.onInitializeItem += OnUpdateItemList;
		damageRankingContent.OnInitItemList += OnInitItemList;
		damageRankingContent.OnAddItemEvent += OnAddItem;

		EventDelegate.Add(closeBtn.onClick, OnCloseClick);
	}
	
	void OnDestroy() {
		if (_selfOpenClosePanel != null) {
			_selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
		}

		if (damageRankingContent != null) {
			damageRankingContent.onInitializeItem -= OnUpdateItemList;
			damageRankingContent.OnInitItemList -= OnInitItemList;
			damageRankingContent.OnAddItemEvent -= OnAddItem;
		}
	}

	void OnPanelStartOpen(object param)
	{
		GangActivityMgr gangActivityMgr = Singleton<GameManager>.Instance.GangActivityMgr;

		ActivityInfo curActivity = gangActivityMgr.CurActivityInfo; // none before an activity is entered: no rows
		int listNum = curActivity == null ? 0 : curActivity.Info.GetDamageInfos().Count;

		// When the count is unchanged the rows are refreshed explicitly with ForceUpdateItemList;
		// otherwise the new MaxIndex is assigned. With no activity the count is 0, so MaxIndex
		// becomes -1.
		if (damageRankingContent.MaxIndex == listNum - 1)
		{
			damageRankingContent.ForceUpdateItemList();
		}
		else
		{
			damageRankingContent.MaxIndex = listNum - 1;
		}

		scrollView.ResetPosition();
	}

	void OnCloseClick() {
		_selfOpenClosePanel.ClosePanel();
	}

	void OnInitItemList() {
		// Rebuilt from scratch so that each position matches ItemList one to one.
		_rankingInfoList.Clear();
		List<Transform> itemList = damageRankingContent.ItemList;
		for (int i = 0; i < itemList.Count; ++i) {
			Transform item = itemList [i];
			DamageRankingInfo infoComp = item.GetComponent<DamageRankingInfo> ();
			_rankingInfoList.Add (infoComp);
		}
	}

	void OnAddItem(Transform item) {
		DamageRankingInfo infoComp = item.GetComponent<DamageRankingInfo> ();
		_rankingInfoList.Add (infoComp);
	}

	void OnUpdateItemList(GameObject go, int wrapIndex, int realIndex) {
		// Ignored while the panel is closed. realIndex selects the record and is also passed as
		// the rank index, so the row for realIndex 0 shows rank 1.
		if (!_selfOpenClosePanel.IsOpened) {
			return;
		}
		ActivityInfo curActivity = Singleton<GameManager>.Instance.GangActivityMgr.CurActivityInfo;
		List<GangInstanceDamageInfo> damageList = curActivity.Info.GetDamageInfos();
		_rankingInfoList [wrapIndex].Init (curActivity.Id, damageList [realIndex], realIndex);
	}
	
}
