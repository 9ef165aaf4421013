/*
 * Shows one day entry of the consecutive-charge panel. The panel clones it and calls InitReward
 * with that day's ChrageInfo to store it, set the title and Day, and fill a pooled row of reward
 * icons. The panel then calls UpdateRewardStatus to choose which of the claim button, claimed,
 * expired and preview markers and the go-to link are visible. InitReward must come first, because
 * both the status update and the claim button read the stored info. Claiming checks bag space,
 * plays an effect, masks input, requests the exchange and, after effectTime, shows the reward
 * panel with this day's items.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using Math = System.Math;
using IO = System.IO;
using UnityEngine;

public class newContinueChargeDayItem : MonoBehaviour
{
    public UIWidget titleAndKnifeWideget;
    public Vector3 titlePos;                         //累计中的×的位置
    public Vector3 knifePos;                         //累计中的×板的位置
    public Vector3 normalPos;                        //累计中无×的位置
    public UIPanel titleAndKnife;                    //累计中×UI面板显示
    public Vector4 titleVector4;                     //累计中×UI面板显示大小
    public Vector4 knifeVector4;                     //累计中×板UI面板显示大小
    public Vector4 normalVector4;                    //累计中无×UI面板显示大小
    public GameObject title;                         //累计×
    public GameObject knife;                         //累计×板
    public UILabel titleLab;                         //称号名
    public UIButton rewardBtn;                       //领取奖励
    public GameObject guoqiBtn;                      //已领取过期
    public CampLinkGroup linkGroup;                  //前往那个面板
    public OneTimeEffect rewardedEffect;             //领取展示特效
    public float effectTime;                         //领取展示特效时间
	public GameObject timeYuLan;                     //预览
    public GameObject rewardedObj;                   //已领取
    public UIScrollView scrollView;
    public UIGrid rewardGrid;
    public newContinueChargeDayItemIcon rewardIcon;
    public UILabel knifeNameLabel;                   //累计刀板名称
    public UISprite knifeSprite;                     //累计刀板图片
    public UISprite titleNameicon;                   //累计称号名称图片

    /// <summary>
    /// Pending timer between a claim click and the reward display; null when none is pending.
    /// </summary>
    private TimerEvent _effectTimer;
	/// <summary>
	/// Day data stored by InitReward and read by claiming, status and reward display.
	/// </summary>
	private ChrageInfo curInfo;
	private RewardPanel _rewardPanel;
    /// <summary>
    /// Copy of the stored info's Id, exposed through Day for matching by the panel.
    /// </summary>
    private int _day;
	/// <summary>
	/// Buffer reused for each reward display. It is cleared before being refilled.
	/// </summary>
	private List<RewardItem> _rewardedItemList = new List<RewardItem>();
	
	/// <summary>
	/// Icon pool under rewardGrid. It only grows; surplus icons are deactivated.
	/// </summary>
	private List<newContinueChargeDayItemIcon> _rewardList = new List<newContinueChargeDayItemIcon>();
	
	private void Awake()
	{
		// If any checked reference is missing, no click handler is attached, so the claim button
		// does nothing.
		if (knife == null || 
		    title == null || 
			titleAndKnife == null || 
			titleAndKnifeWideget == null ||
            titleLab == null || 
            rewardBtn == null || 
            guoqiBtn == null ||
            linkGroup == null ||
			rewardedObj == null || 
			scrollView == null || 
			rewardGrid == null || 
			rewardIcon == null
			)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("newContinueChargeDayItem bind error");
			}
			return;
		}

		EventDelegate.Add(rewardBtn.onClick, OnGetReward);
	}
	
	private void OnGetReward()
	{
		
		CampSpecialMgr campMgr = GameManager.Instance.CampSpecialMgr;
		//判断背包空间够不够
		CampVoExtend campVo = campMgr.GetCampVo(curInfo.Id, curInfo.MainGroup, curInfo.SubGrop);
		List<CampBaseReward> items = campVo.GetRewardItemList();
		ItemInfo fullItem = CampSpecialMgr.GetFullItemAfterReward(items);
		if (fullItem != null)
		{
			ItemConfig itemConfig = ConfigManager.Instance.Item.GetConfigById(fullItem.ItemId);
			string msg = string.Format(LanUtil.GetLanStr(129381), LanUtil.GetLanStr(itemConfig.ItemName)); // 您的您的#####背包空间不足
			AlertMgr.Instance.OpenSimpleTips(msg);
			return;
		}
		
		// A still-pending timer from an earlier claim is cancelled, so only the latest claim opens
		// the reward panel.
		if (_effectTimer != null)
		{
			_effectTimer.Cancel();
			_effectTimer = null;
		}
		
		rewardedEffect.ForcePlayEffect();
		_effectTimer = TimerEventMgr.Instance.Add(effectTime, ShowRewardPanel, TimeType.Unscaled);//TimeType.Unscaled主界面暂停也可用
		
		UIManager uiManager = UIManager.Instance;
		// The input mask blocks clicks until ShowRewardPanel closes it after the effect.
		uiManager.OpenPanel(PanelType.InputMaskPanel, false);
		campMgr.ReqExchange(curInfo.Id);
	}
	
	public void InitReward(ChrageInfo info)
	{
		// A null info leaves the item bound to its previous data.
		if (info == null)
			return;
		
		if (scrollView != null)
		{
			scrollView.ResetPosition();
		}
		// The panel is moved to its normal position before the knife check below.
		titleAndKnife.gameObject.transform.localPosition = normalPos;
		curInfo = info;
		
		titleLab.text = info.Des;
		_day = info.Id;

		if (info.SpecialKnifeId != string.Empty)
		{
		}
		else
		{
			title.SetActive(false);
			knife.SetActive(false);
			titleAndKnife.baseClipRegion = normalVector4;
			titleAndKnife.gameObject.transform.localPosition = normalPos;
			titleAndKnifeWideget.height = (int)normalVector4.w;
		}

		List<CampBaseReward> infos = info.RewardInfo;
		int rewardIndex = 0;
		int infoCount = infos.Count;
		// Same pool matching as the panel. With 5 icons and 3 rewards, icons 3 and 4 are hidden;
		// with 1 icon and 3 rewards, two icons are created.
		if (_rewardList.Count > infoCount)
		{
			for (int i = infoCount; i < _rewardList.Count; ++i)
			{
				_rewardList[i].gameObject.SetActive(false);
			}

			for (int i = 0; i < infoCount; ++i)
			{
				_rewardList[i].gameObject.SetActive(true);
			}
		}

		if (_rewardList.Count < infoCount)
		{
			for (int i = _rewardList.Count; i < infoCount; ++i)
			{
				newContinueChargeDayItemIcon item = GetItemIcon(i);
			}
		}

		for (; rewardIndex < infoCount; ++rewardIndex)
		{
			_rewardList[rewardIndex].gameObject.SetActive(true);
			_rewardList[rewardIndex].UpdateItem(infos[rewardIndex].ItemInfo);
		}
		// The grid is repositioned after the visible set changes, so hidden icons leave no gaps.
		rewardGrid.Reposition();
	}
	
	/// <summary>
	/// Always clones a new icon, named by index under rewardGrid with the template's local scale
	/// and position, and appends it to the pool.
	/// </summary>
	private newContinueChargeDayItemIcon GetItemIcon(int index)
	{
		newContinueChargeDayItemIcon item = null;
			Transform t = rewardIcon.transform;
			item = (newContinueChargeDayItemIcon) Instantiate(rewardIcon, t.position, t.rotation);
			item.transform.parent = rewardGrid.transform;
			item.transform.localScale = t.localScale;
			item.transform.localPosition = t.localPosition;
			item.name = index.ToString();
			_rewardList.Add(item);
		item.gameObject.SetActive(true);
		return item;
	}

	//领取状态
	public void UpdateRewardStatus(CampRewardState status)
	{
		//前往button
		if (linkGroup != null)
		{
			// The link depends on the stored info's state, not on the status argument.
			if (curInfo.RewardState == CampRewardState.NotReach)
			{
				linkGroup.gameObject.SetActive(true);
				linkGroup.Init(curInfo.TargetSystem);
			}
			else
			{
				linkGroup.gameObject.SetActive(false);
			}
		}

		// Each handled state shows at most one of the four markers: Reached shows the button,
		// Rewarded the claimed marker, OverDue the expired marker and TimeNotReach the preview;
		// NotReach shows none. Any other value leaves the objects unchanged.
		if (status == CampRewardState.Reached)
		{
			rewardedObj.gameObject.SetActive(false);
			rewardBtn.gameObject.SetActive(true);
			guoqiBtn.SetActive(false);
			timeYuLan.SetActive(false);
		}
		else if (status == CampRewardState.Rewarded)
		{
			rewardBtn.gameObject.SetActive(false);
			rewardedObj.gameObject.SetActive(true);
			guoqiBtn.SetActive(false);
			timeYuLan.SetActive(false);
		}
		else if (status == CampRewardState.NotReach)
		{
			rewardedObj.gameObject.SetActive(false);
			rewardBtn.gameObject.SetActive(false);
			guoqiBtn.SetActive(false);
			timeYuLan.SetActive(false);
		}
		else if (status == CampRewardState.OverDue)
		{
			rewardedObj.gameObject.SetActive(false);
			rewardBtn.gameObject.SetActive(false);
			guoqiBtn.SetActive(true);
			timeYuLan.SetActive(false);
		}
		else if (status == CampRewardState.TimeNotReach)
		{
			timeYuLan.SetActive(true);
			rewardedObj.gameObject.SetActive(false);
			rewardBtn.gameObject.SetActive(false);
			guoqiBtn.SetActive(false);
		}
		
	}
	
	private void ShowRewardPanel()
	{
		_effectTimer = null;
		
		UIManager uiMgr = UIManager.Instance;
		// The stored info's rewards are copied only if the reward panel opened. The input mask is
		// closed either way.
		if (uiMgr.OpenPanel(PanelType.RewardPanel, false))
		{
			_rewardedItemList.Clear();
			for (int i = 0; i < curInfo.RewardInfo.Count; ++i)
			{
				_rewardedItemList.Add(new RewardItem{itemId = curInfo.RewardInfo[i].ItemInfo.ItemId, itemCount = curInfo.RewardInfo[i].ItemInfo.ItemCount});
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
	
	public int Day
	{
		// Set from ChrageInfo.Id by InitReward and 0 before then; the panel finds items by this
		// value.
		get { return _day;}
	}
}
