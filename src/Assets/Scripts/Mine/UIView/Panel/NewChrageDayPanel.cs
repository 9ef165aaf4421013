/*
 * Runs a consecutive-charge activity panel. It shows a scrolling row of per-day reward items built
 * from the manager's ChrageInfoList, plus a cumulative-charge block filled from LeijiInfoList.
 * Awake checks the bindings, builds the day items and subscribes to the manager's close, change
 * and tick events; OnDestroy removes those subscriptions. On open, and on every change while the
 * panel is open, the day pool is resized and refreshed, the grid is centred on the claimable day,
 * and the cumulative block is laid out and filled. Claiming plays an effect, masks input and sends
 * the exchange request, and after effectTime the reward panel shows the claimed items.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using Math = System.Math;
using IO = System.IO;
using UnityEngine;

///新连续充值
public class NewChrageDayPanel : MonoBehaviour
{
	public UIGrid uiGrid;                                                       //每日礼包滚轴UI
	public newContinueChargeDayItem templateRewardItem;                         //每日礼包item

	public UICenterOnChild centerOnChild;
	public float rewardItemDistance;
	public GameObject leijiObj;

	public UIButton closeBtn;

	public UILabel labelProgress;                                               //进度
	public UISlider progress;                                                   //进度条
	public UILabel timeLabel;                                                   //累计充值结束时间
	public UILabel ruleLabel;
	public UILabel leijiRuleLabel;                                              //累计充值框框文本长度
	public UIWidget zhuWidget;
	public UIPanel zhuLeiJi;                                                    //如果有累计充值主背景大小
	public Vector4 haveLeiJiVector4;                                            //如果有累计背景大小
	public Vector4 noLeiJiVector4;                                              //如果无累计背景大小
	public GameObject btnR;                                                     //按钮背景
	public Vector3 btnRHaveLeiJiVector2;                                        //按钮背景如果有累计大小
	public Vector3 btnRNoLeiJiVector2;                                          //按钮背景如果无累计大小	
	public UIWidget leiJiWideget;
	public Vector3 leiJiTitlePos;                                               //累计中的×的位置
	public Vector3 leiJiKnifePos;                                               //累计中的×板的位置
	public Vector3 leiJiNormalPos;                                              //累计中无×的位置
	public UIPanel leiJiTitleAndKnife;                                          //累计中×UI面板显示
	public Vector4 leiJiTitleVector4;                                           //累计中×UI面板显示大小
	public Vector4 leiJiKnifeVector4;                                           //累计中×板UI面板显示大小
	public Vector4 leiJiNormalVector4;                                          //累计中无×UI面板显示大小
	public GameObject leiJiTitle;                                               //累计×
	public GameObject leiJiKnife;                                               //累计×板
	public Vector2 normal;                                                      //累计显示位置
	public CampLinkGroup linkGroup;                                             //累计前往那个面板
	public UILabel titleLab;                                                    //累计称号名
	public UIButton rewardBtn;                                                  //领取奖励
	public OneTimeEffect rewardedEffect;                                        //领取展示特效
	public float effectTime;                                                    //领取展示特效时间

	public GameObject rewardedObj;                                              //已领取标志
	public UIScrollView scrollView;
	public UIGrid rewardGrid;
	public newContinueChargeDayItemIcon rewardIcon;
	public UILabel knifeNameLabel;                                              //累计刀板名称
	public UISprite knifeSprite;                                                //累计刀板图片
	public UISprite titleNameicon;                                              //累计称号名称图片
	/// <summary>
	/// Pool of day items under uiGrid. It only grows: entries beyond ChrageInfoList.Count are
	/// deactivated, not removed.
	/// </summary>
	private List<newContinueChargeDayItem> _rewardList;
	/// <summary>
	/// Taken from this GameObject. Its IsOpened gates ticks, change refreshes and closing.
	/// </summary>
	private OpenClosePanel _openClosePanel;
	/// <summary>
	/// Looked up from UIManager the first time a reward is shown, then reused.
	/// </summary>
	private RewardPanel _rewardPanel;
	/// <summary>
	/// Set when a claim starts and cleared when the timer fires in ShowRewardPanel.
	/// </summary>
	private TimerEvent _effectTimer;
	
	/// <summary>
	/// Buffer reused for every reward display. It is cleared and refilled before being passed to
	/// RewardPanel.UpdateReward.
	/// </summary>
	private List<RewardItem> _rewardedItemList=new List<RewardItem>();
	/// <summary>
	/// Icon pool for the cumulative rewards under rewardGrid. It is grown by GetItemIcon and
	/// trimmed only by deactivating entries.
	/// </summary>
	private List<newContinueChargeDayItemIcon> _leiChongRewardList=new List<newContinueChargeDayItemIcon>();

	private void Awake()
	{
		// If any checked reference is missing, Awake returns early. The panel then has no day
		// items, no button handlers and no manager subscriptions.
		if (timeLabel == null || 
            leiJiKnife == null || leiJiTitle == null || 
            leiJiTitleAndKnife == null || leiJiWideget == null || 
            uiGrid == null || templateRewardItem == null || 
			centerOnChild == null || leijiObj==null ||
            closeBtn == null || labelProgress == null || 
            progress == null || 
            linkGroup == null ||
			titleLab == null || rewardBtn == null || 
			rewardedObj == null || 
			scrollView == null || 
			rewardGrid == null
			)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("NewChrageDayPanel bind error");
			}
			return;
		}
		
		// Day items are built before any refresh can run, because InitRewardList and
		// UpdateScrollViewPos index into _rewardList.
		InitReward();
		
		EventDelegate.Add(rewardBtn.onClick, OnGetReward);
		EventDelegate.Add(closeBtn.onClick, ClosePanel);
		
		_openClosePanel = GetComponent<OpenClosePanel>();
		_openClosePanel.OnOpenStartEvent += OnOpenStart;
		
		GameManager gameManager = GameManager.Instance;
		// Handlers are attached to the long-lived manager, so OnDestroy must detach them or the
		// manager would keep calling into a destroyed panel.
		gameManager.NewContinueChargeDayMgr.CloseEvent += ClosePanel;
		gameManager.NewContinueChargeDayMgr.OnChrageDayEvent += OnLoginRewardChange;
		gameManager.NewContinueChargeDayMgr.TickEvent += UpDateTime;
	}

	private void UpDateTime()
	{
		GameManager gameManager = GameManager.Instance;
		// Ticks arriving while the panel is closed are ignored; OnOpenStart sets the label when
		// the activity has ended.
		if (!this._openClosePanel.IsOpened)
			return;
		this.timeLabel.text = string.Format(gameManager.NewContinueChargeDayMgr.OpenLeftTime.TimeToString4(), new object[0]);
	}

	private void OnDestroy()
	{
		GameManager gameManager = GameManager.Instance;
		// Handlers are removed only when a GameManager instance still exists.
		if (gameManager != null)
		{
			gameManager.NewContinueChargeDayMgr.CloseEvent -= ClosePanel;
			gameManager.NewContinueChargeDayMgr.OnChrageDayEvent -= OnLoginRewardChange;
			gameManager.NewContinueChargeDayMgr.TickEvent -= UpDateTime;
		}
		_rewardedItemList = null;
		_leiChongRewardList = null;
	}

	private void OnGetReward()
	{
		// Claims the cumulative reward described by the manager's current LeijiInfoList.
		LeijiInfo leijiInfo = GameManager.Instance.NewContinueChargeDayMgr.LeijiInfoList;
		CampSpecialMgr campMgr = GameManager.Instance.CampSpecialMgr;
		GameManager gameManager = GameManager.Instance;
		AlertMgr alert = AlertMgr.Instance;
		
		//判断背包空间够不够
		CampVoExtend campVo = campMgr.GetCampVo(leijiInfo.Id, leijiInfo.MainGroup, leijiInfo.SubGrop);
		List<CampBaseReward> items = campVo.GetRewardItemList();
		// If the reward would overflow the bag, a tip naming the blocking item is shown and no
		// request is sent.
		ItemInfo fullItem = CampSpecialMgr.GetFullItemAfterReward(items);
		if (fullItem != null)
		{
			ItemConfig itemConfig = ConfigManager.Instance.Item.GetConfigById(fullItem.ItemId);
			string msg = string.Format(LanUtil.GetLanStr(129381), LanUtil.GetLanStr(itemConfig.ItemName)); // 您的您的#####背包空间不足
			AlertMgr.Instance.OpenSimpleTips(msg);
			return;
		}
		
		// The input mask opens before the request and stays until ShowRewardPanel closes it, which
		// blocks further clicks while the effect plays.
		rewardedEffect.ForcePlayEffect();
		// An unscaled timer keeps counting even when the game time scale is paused.
		_effectTimer = TimerEventMgr.Instance.Add(effectTime, ShowRewardPanel, TimeType.Unscaled);
		UIManager.Instance.OpenPanel(PanelType.InputMaskPanel, false);
		campMgr.ReqExchange(leijiInfo.Id);
	}
	
	private void ShowRewardPanel()
	{
		// LeijiInfoList is read again when the timer fires, so the displayed items reflect the
		// manager's data at that moment.
		LeijiInfo leijiInfo = GameManager.Instance.NewContinueChargeDayMgr.LeijiInfoList;
		_effectTimer = null;
		
		UIManager uiMgr = UIManager.Instance;
		// The items are filled only if the reward panel actually opened. The input mask below is
		// closed in either case.
		if (uiMgr.OpenPanel(PanelType.RewardPanel, false))
		{
			_rewardedItemList.Clear();
			for (int i = 0; i < leijiInfo.RewardInfo.Count; ++i)
			{
				_rewardedItemList.Add(new RewardItem{itemId = leijiInfo.RewardInfo[i].ItemInfo.ItemId, itemCount = leijiInfo.RewardInfo[i].ItemInfo.ItemCount});
			}

			if (_rewardPanel == null)
			{
				OpenClosePanel panel = uiMgr.GetPanel(PanelType.RewardPanel);
				if (panel != null)
				{
					_rewardPanel = panel.GetComponent<RewardPanel>();
				}
			}
			
			_rewardPanel.UpdateReward(_rewardedItemList);
		}
		uiMgr.ClosePanel(PanelType.InputMaskPanel, false);
	}

	private void InitReward()
	{
		// One item is created per day known at Awake; a count of zero creates none. Later growth
		// is handled by InitRewardList.
		int chargeDay = GameManager.Instance.NewContinueChargeDayMgr.ChrageInfoList.Count;
		_rewardList = new List<newContinueChargeDayItem>();
		
		for (int i = 0; i < chargeDay; ++i)
		{
			newContinueChargeDayItem item = GetNewContinueChargeDayItem(i);
			_rewardList.Add(item);
		}
	}

	private newContinueChargeDayItem GetNewContinueChargeDayItem(int index)
	{
		Transform t = templateRewardItem.transform;
		// Clones the template at its world pose, then re-parents the clone under uiGrid and copies
		// the template's local rotation and position. The clone is named by its index, such as "0"
		// or "1".
		newContinueChargeDayItem item = (newContinueChargeDayItem) Instantiate(templateRewardItem, t.position, t.rotation);
		Transform transform = item.transform;
		transform.parent = uiGrid.transform;
		transform.localScale = Vector3.one;
		transform.localRotation = t.localRotation;
		transform.localPosition = t.localPosition;
		item.name = index.ToString();
		item.gameObject.SetActive(true);
		return item;
	}
	
	/// <summary>
	/// Matches the visible pool to ChrageInfoList and binds the data in order. With a pool of 5 and
	/// 7 days, items 5 and 6 are created and items 0 to 6 are activated. With a pool of 7 and 4
	/// days, items 4 to 6 are hidden. Either way, item i receives day i.
	/// </summary>
	private void InitRewardList()
	{
		List<ChrageInfo> chargeDay = GameManager.Instance.NewContinueChargeDayMgr.ChrageInfoList;
		if (_rewardList.Count < chargeDay.Count)
		{
			for (int i = _rewardList.Count; i < chargeDay.Count; ++i)
			{
				newContinueChargeDayItem item = GetNewContinueChargeDayItem(i);
				_rewardList.Add(item);
			}

			for (int i = 0; i < chargeDay.Count; ++i)
			{
				_rewardList[i].gameObject.SetActive(true);
			}
		}

		if (_rewardList.Count > chargeDay.Count)
		{
			for (int i = chargeDay.Count; i < _rewardList.Count; ++i)
			{
				_rewardList[i].gameObject.SetActive(false);
			}
		}

		int count = chargeDay.Count;
		for (int i = 0; i < count; ++i)
		{
			// InitReward stores each day's Id as the item's Day, which UpdateReward and
			// GetRewardItem match against.
			_rewardList[i].InitReward(chargeDay[i]);
		}
	}

	private void OnOpenStart(object param)
	{
		// An OpenLeftTime of -1 shows the ended text. Otherwise the label keeps its previous text
		// until the next tick.
		if (GameManager.Instance.NewContinueChargeDayMgr.OpenLeftTime==-1)
			timeLabel.text = LanUtil.GetLanStr(129502);//活动结束
		// Items must be rebound before focusing, because the focus looks up an item by the Day
		// that rebinding assigns.
		UpdateAllReward();
		UpdateScrollViewPos();
		OnLoginReward(GameManager.Instance.NewContinueChargeDayMgr.LeijiInfoList);
	}

	private void OnLoginRewardChange()
	{
		// Changes are skipped while the panel is closed; OnOpenStart performs the same refresh on
		// the next open.
		if (!_openClosePanel.IsOpened)
			return;
		
		UpdateAllReward();
		UpdateScrollViewPos();
		OnLoginReward(GameManager.Instance.NewContinueChargeDayMgr.LeijiInfoList);
	}

	private void OnLoginReward(LeijiInfo info)
	{
		// A null info means there is no cumulative block. The main clip region, widget height and
		// button position switch to their no-cumulative values and the block is hidden.
		if (info == null)
		{
			leijiRuleLabel.gameObject.SetActive(false);//累计充值太长就关掉
			zhuLeiJi.baseClipRegion = noLeiJiVector4;
			zhuWidget.height = (int)noLeiJiVector4.w;
			btnR.transform.localPosition = btnRNoLeiJiVector2;

			leijiObj.SetActive(false);
			return;
		}

		leijiRuleLabel.gameObject.SetActive(true);
		zhuLeiJi.baseClipRegion = haveLeiJiVector4;
		zhuWidget.height = (int)haveLeiJiVector4.w;
		btnR.transform.localPosition = btnRHaveLeiJiVector2;

		if (scrollView != null)
		{
			scrollView.ResetPosition();
		}
		if (info.SpecialKnifeId != string.Empty)
		{
		}
		else
		{
			// With an empty special knife id, the title and knife are hidden and the block uses
			// the normal clip region, position, height and offset.
			leiJiTitle.SetActive(false);
			leiJiKnife.SetActive(false);
			leiJiTitleAndKnife.baseClipRegion = leiJiNormalVector4;
			leiJiTitleAndKnife.gameObject.transform.localPosition = leiJiNormalPos;
			leiJiWideget.height = (int)leiJiNormalVector4.w;
			leiJiTitleAndKnife.clipOffset = normal;
		}

		// The numerator is clamped so progress never exceeds full, and both values are shown in
		// units of 100 using integer division. For example, 2550/10000 shows 25 and 100 with the
		// slider at 0.255, while 12345/10000 clamps to 100 and 100 with the slider at 1.
		int numerator = Mathf.Min(info.Numerator, info.Denominator);
		if (labelProgress != null)
		{
			labelProgress.text = string.Format(LanUtil.GetLanStr(1004), numerator / 100, info.Denominator / 100);
		}

		if (progress != null)
		{
			// A zero denominator gives an empty bar instead of dividing by zero.
			progress.value = info.Denominator == 0 ? 0 : (float)numerator / (float)info.Denominator;
		}

		titleLab.text = info.Des;

		List<CampBaseReward> infos = info.RewardInfo;
		int rewardIndex = 0;
		int infoCount = infos.Count;
		// Same pool matching as the day list. With 6 icons and 4 rewards, icons 4 and 5 are
		// hidden; with 2 icons and 4 rewards, two icons are created.
		if (_leiChongRewardList.Count > infoCount)
		{
			for (int i = infoCount; i < _leiChongRewardList.Count; ++i)
			{
				_leiChongRewardList[i].gameObject.SetActive(false);
			}

			for (int i = 0; i < infoCount; ++i)
			{
				_leiChongRewardList[i].gameObject.SetActive(true);
			}
		}

		if (_leiChongRewardList.Count < infoCount)
		{
			for (int i = _leiChongRewardList.Count; i < infoCount; ++i)
			{
				// GetItemIcon appends each new icon to _leiChongRewardList, so indices up to
				// infoCount - 1 exist for the fill loop below.
				newContinueChargeDayItemIcon item = GetItemIcon(i);
			}
		}

		for (; rewardIndex < infoCount; ++rewardIndex)
		{
			_leiChongRewardList[rewardIndex].gameObject.SetActive(true);
			_leiChongRewardList[rewardIndex].UpdateItem(infos[rewardIndex].ItemInfo);
		}
		// The grid is repositioned after the visible set changes, so hidden icons leave no gaps.
		rewardGrid.Reposition();

		UpdateRewardStatus(info.RewardState);
	}


	/// <summary>
	/// Returns the pooled icon at index if it exists; otherwise clones rewardIcon under rewardGrid
	/// with the template's scale and appends it. Either way, the icon is activated.
	/// </summary>
	private newContinueChargeDayItemIcon GetItemIcon(int index)
	{
		newContinueChargeDayItemIcon item = null;
		if (index < _leiChongRewardList.Count)
		{
			item = _leiChongRewardList[index];
		}
		else
		{
			Transform t = rewardIcon.transform;
			item = (newContinueChargeDayItemIcon) Instantiate(rewardIcon, t.position, t.rotation);
			item.transform.parent = rewardGrid.transform;
			item.transform.localScale = t.localScale;
			_leiChongRewardList.Add(item);
		}
		item.gameObject.SetActive(true);
		return item;
	}
	
	private void UpdateRewardStatus(CampRewardState status)
	{
		// The go-to link follows LeijiInfoList's own state, while the claim and claimed objects
		// follow the status argument.
		LeijiInfo leijiInfo = GameManager.Instance.NewContinueChargeDayMgr.LeijiInfoList;
		
		//goto button
		if (linkGroup != null)
		{
			// The link is shown only while the target is NotReach, and it is pointed at that
			// info's TargetSystem.
			if (leijiInfo.RewardState == CampRewardState.NotReach)
			{
				linkGroup.gameObject.SetActive(true);
				linkGroup.Init(leijiInfo.TargetSystem);
			}
			else
			{
				linkGroup.gameObject.SetActive(false);
			}
		}
		//领取状态
		if (status == CampRewardState.Reached)
		{
			rewardedObj.gameObject.SetActive(false);
			rewardBtn.gameObject.SetActive(true);
		}
		else if (status == CampRewardState.Rewarded)
		{
			rewardBtn.gameObject.SetActive(false);
			rewardedObj.gameObject.SetActive(true);
		}
		else
		{
			// Any state other than Reached or Rewarded hides both the claim button and the claimed
			// marker.
			rewardedObj.gameObject.SetActive(false);
			rewardBtn.gameObject.SetActive(false);
		}
	}

	private void UpdateAllReward()
	{
		// Rebinds first, so every day in the list has an item whose Day can be matched.
		InitRewardList();

		List<ChrageInfo> chargeDay = GameManager.Instance.NewContinueChargeDayMgr.ChrageInfoList;
		for (int i = 0; i < chargeDay.Count; ++i)
		{
			UpdateReward(chargeDay[i]);
		}
	}
	
	private void UpdateReward(ChrageInfo rewardInfo)
	{
		// Linear search by Day. Only the first item whose Day equals the Id is updated; if none
		// matches, nothing changes.
		for (int i = 0; i < _rewardList.Count; ++i)
		{
			if (_rewardList[i].Day == rewardInfo.Id)
			{
				_rewardList[i].UpdateRewardStatus(rewardInfo.RewardState);
				break;
			}
		}
	}
	
	private void UpdateScrollViewPos()
	{
		// The grid is repositioned first, so the centre target uses current child positions.
		uiGrid.Reposition();
		NewContinueChargeDayMgr NewContinueChargeDayMgr = GameManager.Instance.NewContinueChargeDayMgr;
		// A CanReward of 0 leaves the scroll position unchanged.
		if (NewContinueChargeDayMgr.CanReward==0)
		{
			return;
		}
		newContinueChargeDayItem item = GetRewardItem(NewContinueChargeDayMgr.CanReward);
		centerOnChild.FocusOn(item.transform, Vector3.zero, true);
	}

	private newContinueChargeDayItem GetRewardItem(int day)
	{
		// Returns the first item whose Day matches. If none matches, it returns null and logs a
		// warning in debug builds.
		for (int i = 0; i < _rewardList.Count; ++i)
		{
			newContinueChargeDayItem item = _rewardList[i];
			if (item.Day == day)
			{
				return item;
			}
		}


		if (Global.DEBUG)
		{
			Debug.LogWarning(string.Format("Can't find newContinueChargeDayItem:{0}", day));
		}

		return null;
	}

	/// <summary>
	/// Called by the close button and by the manager's CloseEvent. It is ignored while the panel is
	/// closed, and the close is routed through MainSceneUIManager only when an instance exists.
	/// </summary>
	public void ClosePanel()
	{
		if (!_openClosePanel.IsOpened)
			return;
		
		MainSceneUIManager sceneUIMgr = MainSceneUIManager.Instance;
		if (sceneUIMgr != null)
		{
			sceneUIMgr.ClosePanel(PanelType.NewContinueChargeDayPanel);
		}
	}
}
