/*
 * Drives the scrolling achievement list. A UIWrapContent reuses a set of AchievementItem rows, and
 * this panel keeps them in _achievementItemIconList in wrap order so that a wrap index maps to a
 * row. On open it rebinds the list to the manager's CurShowAchievementList and resets the scroll.
 * The wrap content then calls OnInitializeItem for each row with its data index. Change
 * notifications from the achievement manager either rebuild the list and show the reward panel,
 * for a new reward, or refresh the matching rows in place.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class AchievementPanel : MonoBehaviour {
	public UIWrapContent achievementContent;
	public UIScrollView uIScrollView;
    public GameObject contentObj;
    public GameObject nothingObj;
	
	OpenClosePanel _openClose;
	/// <summary>
	/// Rows indexed by wrap index; OnInitItemList rebuilds this list and OnAddItem appends to it.
	/// </summary>
	List<AchievementItem> _achievementItemIconList = new List<AchievementItem>();
    public EventDelegate playRewardedEffect;
	
	RewardPanel _rewardPanel;
	/// <summary>
	/// Reused buffer that passes the single achievement reward to the reward panel.
	/// </summary>
	readonly List<RewardItem> _rewardList = new List<RewardItem>();

	void Awake() {
		// With either reference missing, Awake returns before subscribing to anything, so the
		// panel never fills its list.
		if(uIScrollView == null || achievementContent == null) {
			if(Global.DEBUG)
				Debug.LogWarning("achievement panel bind error");
			return;
		}
		
		achievementContent.onInitializeItem += OnInitializeItem;
		achievementContent.OnInitItemList += OnInitItemList;
		achievementContent.OnAddItemEvent += OnAddItem;
		
		_openClose = GetComponent<OpenClosePanel>();
		_openClose.OnOpenStartEvent += OnPanelStartOpen;
		
		AchievementMgr mgr = Singleton<GameManager>.Instance.AchievementMgr;
		mgr.OnAchieventmentChange += UpdateAchievement;
	}

	void OnDestroy()
	{
		if (_openClose != null)
		{
			_openClose.OnOpenStartEvent -= OnPanelStartOpen;
		}

		if (Singleton<GameManager>.Instance != null)
		{
			Singleton<GameManager>.Instance.AchievementMgr.OnAchieventmentChange -= UpdateAchievement;
		}

		if (achievementContent != null)
		{
			achievementContent.onInitializeItem -= OnInitializeItem;
			achievementContent.OnInitItemList -= OnInitItemList;
			achievementContent.OnAddItemEvent -= OnAddItem;
		}
	}
	
	/// <summary>
	/// Runs at the start of every open, so the list always reflects the manager's current data even
	/// if changes were skipped while closed.
	/// </summary>
	void OnPanelStartOpen(object param) {
		UpdateAchievements();
		uIScrollView.ResetPosition ();
	}
	void UpdateAchievements() {
		var infoList = Singleton<GameManager>.Instance.AchievementMgr.CurShowAchievementList;
        // An empty list shows nothingObj and returns before the wrap content is touched.
        if (infoList.Count == 0)
        {
            nothingObj.SetActive(true);
            contentObj.SetActive(false);
            return;
        }
        else
        {
            nothingObj.SetActive(false);
            contentObj.SetActive(true);
        }

		// When the count still matches MaxIndex, the rows are refreshed with ForceUpdateItemList;
		// otherwise the new MaxIndex is assigned, e.g. 12 entries give MaxIndex 11.
		if(achievementContent.MaxIndex == infoList.Count - 1) {
			achievementContent.ForceUpdateItemList();
		}
		else {
			achievementContent.MaxIndex = infoList.Count - 1;
		}
	}
	
	void UpdateAchievement(int id, AchievementChange changeType) {
		// Changes that arrive while the panel is closed are dropped, because the next open
		// rebuilds everything.
		if(_openClose.IsOpened == false)
			return;
		
		if(changeType == AchievementChange.NewReward) {
			this.UpdateAchievements();
            if (playRewardedEffect != null)
            {
                playRewardedEffect.Execute();
            }
			
			AchievementConfig config = Singleton<ConfigManager>.Instance.AchievementConfig.GetConfigById(id);
			if(config == null)
				return;
			
			UIManager mgr = Singleton<UIManager>.Instance;
			if(mgr.OpenPanel(PanelType.RewardPanel)){
				// The RewardPanel component is looked up once and then cached for later rewards.
				if(_rewardPanel == null){
					OpenClosePanel rewardPanel = mgr.GetPanel(PanelType.RewardPanel);
					if(rewardPanel != null){
						_rewardPanel = rewardPanel.GetComponent<RewardPanel>();	
					}	
				}
				
				_rewardList.Clear();
				_rewardList.Add(config.RewardItem);
				_rewardPanel.UpdateReward(_rewardList,null,null,false);
			}
		} else {
			// Other change types refresh only the rows whose stored id matches, so an achievement
			// not currently on screen costs nothing.
			for(int i = 0; i < _achievementItemIconList.Count; ++i) {
				AchievementItem aItem = _achievementItemIconList[i];
				if(aItem.AchievementId == id) {
					aItem.UpdateAchievement(id);
				}
			}
		}
	}
	
	void OnInitializeItem(GameObject go, int wrapIndex, int realIndex) {
		if(_openClose.IsOpened == false)
			return;
				
		// realIndex indexes the manager's achievement list, while wrapIndex selects the pooled row
		// that displays it.
		_achievementItemIconList[wrapIndex].UpdateAchievement(Singleton<GameManager>.Instance.AchievementMgr.CurShowAchievementList[realIndex].AchieveId);
	}
	
	void OnInitItemList() {
		_achievementItemIconList.Clear();
		List<Transform> tranList = achievementContent.ItemList;
		for(int i = 0; i < tranList.Count; ++i){
			Transform item = tranList[i];	
			AchievementItem aItem = item.GetComponent<AchievementItem>();
			_achievementItemIconList.Add(aItem);
		}
	}
	
	void OnAddItem(Transform item){
		AchievementItem aItem = item.GetComponent<AchievementItem>();
		_achievementItemIconList.Add(aItem);
	}
	
	public void OnOpenMainPanel()
	{
		var mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
		if(mainSceneUIMgr != null){
			mainSceneUIMgr.ClosePanel(PanelType.AchievementPanel);	
		}
	}
}
