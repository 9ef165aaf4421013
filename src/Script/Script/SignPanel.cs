/*
 * Shows the current month's sign-in calendar, the sign and replenish buttons, and the character
 * offered as a reward. UpdatePanel is the central refresh: it runs when the panel opens, when
 * SignMgr reports a sign change and when sign info arrives, and it returns early while the panel
 * is closed. It reuses or clones SignDayItem rows, works out the month length and the replenish
 * count, then calls UpdateReplenish and UpdateCharacterReward. UpdateReplenish picks the cost
 * source and sets the flags that OnReplenish reads on click. Soul changes and resign-by-soul
 * changes rerun only UpdateReplenish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sign panel.
/// 签到面板
/// </summary>
public class SignPanel : MonoBehaviour 
{
	public UILabel labTitle;

    public UILabel labReplenishCount;

    public UISprite imgCostIcon;

    public UILabel labCostNum;

    public UISprite imgOwnIcon;

    public UILabel labOwnNum;

    public CharacterHeadIcon characterHead;

    public UILabel labHeroName;

    public PortraitController imgBigPlayer;

    public UIButton btnSign;

    public UILabel labSignText;

    public UIButton btnReplenish;

    public SignDayItem templetItem;

    public UIGrid dayItemGrid;

    public UIScrollView scrollView;

	private OpenClosePanel _openClosePanel;
	private bool _isSignedToday;
    private int _maxDayNum;
    private int _replenishNum;
	private bool _isCanReplenish;
	private bool _isShowVipTips;

	private DateTime _curDate;


	private List<SignDayItem> _dayItems = new List<SignDayItem>();

	void Awake ()
	{
        // If any binding is missing, Awake returns before subscribing, so the panel never
        // refreshes; _openClosePanel stays null, which OnDestroy checks.
        if (null == labTitle ||
            null == labReplenishCount || 
            null == imgCostIcon || null == labCostNum || 
            null == imgOwnIcon || null == labOwnNum || 
            null == characterHead || null == labHeroName || 
			null == btnSign || null == labSignText || null == btnReplenish ||
            null == dayItemGrid || null == scrollView || null == templetItem)
        {
            if (Global.DEBUG)
            {
                Debug.LogError(string.Format("Bind Error: bind objects can not be null.{0}", gameObject.name));
            }
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
		_openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

		EventDelegate.Add (btnSign.onClick, OnSignClick);
		EventDelegate.Add(btnReplenish.onClick,OnReplenish);

        GameManager gameManager = Singleton<GameManager>.Instance;

        SignMgr signMgr = gameManager.Sign;
		
        signMgr.OnSignInfoChangeEvent += OnSignInfoChange;

		signMgr.OnReceiveSignInfoMessageEvent += OnReceiveSignInfo;

		//监听使用魂魄重签是否可用改变
		 signMgr.OnSetCanResignBySoulEvent += OnSetCanResignBySoul;

        //监听灵魂改变
        gameManager.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
	}

	void OnDestroy()
	{
		if (_openClosePanel != null) {
						_openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
				}

        GameManager gameManager = Singleton<GameManager>.Instance;
        
        // Unsubscribing is skipped when the GameManager singleton returns null during teardown.
        if (gameManager != null)
        {
            SignMgr signMgr = gameManager.Sign;

            signMgr.OnSignInfoChangeEvent -= OnSignInfoChange;

			signMgr.OnReceiveSignInfoMessageEvent -= OnReceiveSignInfo;

			signMgr.OnSetCanResignBySoulEvent-=OnSetCanResignBySoul;

            gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
	}

	private void OnPanelStartOpen(object param) {
		UpdatePanel(true);
	}

	/// <summary>
	/// 签到信息改变监听事件
	/// </summary>
	private void OnSignInfoChange()
	{
		// IsSignChange is passed as isSign so that the day item just signed can run its sign
		// effect.
		UpdatePanel(false, Singleton<GameManager>.Instance.Sign.IsSignChange);
	}

	/// <summary>
	/// 更新面板
	/// </summary>
	private void UpdatePanel(bool isFromOpen, bool isSign = false)
	{
		if (!_openClosePanel.IsOpened){
						return;
				}
		SignMgr signMgr = Singleton<GameManager>.Instance.Sign;
		_isSignedToday = signMgr.IsSignedToday;
		_curDate = signMgr.CurDate;
		
		int curDay = _curDate.Day;
		
		
		// The first of the month plus one month, minus one day, is the month's last day; for a
		// 30-day month this gives 30 for _maxDayNum.
		DateTime nextMonth = new DateTime(_curDate.Year, _curDate.Month, 1);
		nextMonth = nextMonth.AddMonths(1).AddDays(-1);
		
		
		_maxDayNum = nextMonth.Day;

		
		//可补签数量
		_replenishNum = curDay - signMgr.SignedDays - ( _isSignedToday ? 0 : 1);

		//签到日ItemList
		int childCount = _dayItems.Count;
		SignDayItem dayItem;
		int i;
		
		// Existing items are reused by index and the template is cloned only for extra days; day
		// numbers passed on are 1-based (i + 1).
		for (i = 0; i < _maxDayNum; i++)
		{
			if (i < childCount)
			{
				dayItem = _dayItems[i];
			}
			else
			{
				dayItem = (SignDayItem)Instantiate(templetItem, templetItem.transform.position, templetItem.transform.rotation);
				dayItem.transform.parent = dayItemGrid.transform;
				dayItem.transform.localScale = templetItem.transform.localScale;
				_dayItems.Add(dayItem);
			}
			
			dayItem.UpdateData(_curDate.Month, i + 1, isSign);
			dayItem.gameObject.SetActive(true);
        }

        // Items left over from a longer month are hidden, not destroyed; 31 items followed by a
        // 30-day month hides the last one.
        for (; i < childCount; i++)
        {
            dayItem = _dayItems[i];
            dayItem.gameObject.SetActive(false);
        }

		dayItemGrid.Reposition();

		//从打开面板请求数据打开才进行滚动
		if (isFromOpen) {
						ScrollToNextSignItem ();
				}

		//标题
		labTitle.text = string.Format (LanUtil.GetLanStr (2701), _curDate.Month);
		//签到按钮状态
		btnSign.isEnabled = !_isSignedToday;
		labSignText.text = _isSignedToday ? LanUtil.GetLanStr (2705) : LanUtil.GetLanStr (2704);

		UpdateReplenish ();
        UpdateCharacterReward();
	}

	
	/// <summary>
	/// 滚动到下一个签到的天数
	/// </summary>
	private void ScrollToNextSignItem() {
		SignMgr signMgr = Singleton<GameManager>.Instance.Sign;
		
		// Integer division gives the row of the next unsigned day; with 7 per line and 10 days
		// signed, the offset is one row of cellHeight + 2.
		int num = dayItemGrid.maxPerLine;
		
		float offsetY = signMgr.SignedDays / dayItemGrid.maxPerLine * (dayItemGrid.cellHeight + 2);
		
		// Height of all rows, for example 31 days at 7 per line rounds up to 5 rows; the Min below
		// keeps the scroll from passing the last row.
		float maxY = (dayItemGrid.cellHeight + 2) * Mathf.CeilToInt((float)_maxDayNum / num);
		
		float viewSizeY = scrollView.panel.baseClipRegion.w;
		
		Vector3 vecscrollMove = Vector3.zero;
		
		vecscrollMove.y = Mathf.Min(offsetY, maxY - viewSizeY);
		
		SpringPanel.Begin(scrollView.gameObject, vecscrollMove, 20);
	}


	/// <summary>
	/// 补签
	/// </summary>
	private void UpdateReplenish() {

		
        labReplenishCount.text = string.Format(LanUtil.GetLanStr(2702),_replenishNum);
		
		// The button is enabled whenever days remain, even when _isCanReplenish is false; a click
		// then shows a tip instead of sending a request.
		btnReplenish.isEnabled = _replenishNum > 0;
		
		int costNum = 0;
		int ownNum = 0;
		labCostNum.color = Singleton<ColorConfig>.Instance.GetEnabledColor();
		_isCanReplenish = true;
		_isShowVipTips = true;

		SignInSetting signInSetting = Singleton<ConfigManager>.Instance.SignSetting.GetConfigById(1);
		GameManager gameManager = Singleton<GameManager>.Instance;
		ItemInfo itemInfo = gameManager.ItemMgr.GetItemInfo(signInSetting.Item);
		// Three cases: the item is owned (cost 1, own shows the item count), resigning by soul is
		// allowed (cost is the soul setting, disabled when the player's Soul is lower), or neither
		// (cost 1, disabled, no replenish).
		if (itemInfo!=null && itemInfo.ItemCount != 0)
		{
		
					ownNum = itemInfo.ItemCount;
					costNum = 1;
					int iconId = Singleton<ConfigManager>.Instance.IconConfig.GetIconId(IconSystemId.Sign, signInSetting.Item);
					ResourceConfig iconAtlasConfig = null;
					ResourceConfig.Resource icon = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out iconAtlasConfig);
					if (icon != null)
					{
							//图标
							imgCostIcon.atlas = iconAtlasConfig.IconAtlas;
							imgCostIcon.spriteName = icon.iconSprite;
					}
					labCostNum.color = Singleton<ColorConfig>.Instance.GetEnabledColor();

		} else {
						bool canResignBySoul = gameManager.Sign.CanResignBySoul;
			
						
						if (canResignBySoul)
						{
						// With the soul route, a failed click prompts a soul recharge instead of
						// the VIP tip.
						_isShowVipTips = false;
						costNum = signInSetting.Soul;
						ownNum = 0;
						
						int iconIdSoul = 4;
						ResourceConfig iconAtlasConfigSoul = null;
						ResourceConfig.Resource iconSoul = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconIdSoul, out iconAtlasConfigSoul);
						if (iconSoul != null)
						{
							//图标
							imgCostIcon.atlas = iconAtlasConfigSoul.IconAtlas;
							imgCostIcon.spriteName = iconSoul.iconSprite;
						}
							//数量
							if (gameManager.MainPlayer.PlayerInfo.Soul < signInSetting.Soul) {
									labCostNum.color = Singleton<ColorConfig>.Instance.GetDisabledColor();
									_isCanReplenish = false;
							} else {

									labCostNum.color = Singleton<ColorConfig>.Instance.GetEnabledColor();
									costNum = signInSetting.Soul;
									ownNum = 0;
							}
						} else {
                    			_isCanReplenish = false;
                    			int iconId = Singleton<ConfigManager>.Instance.IconConfig.GetIconId(IconSystemId.Sign, signInSetting.Item);
                   				ResourceConfig iconAtlasConfig = null;
                   				ResourceConfig.Resource icon = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out iconAtlasConfig);
                    			if (icon != null)
                    			{
                        			//图标
                        			imgCostIcon.atlas = iconAtlasConfig.IconAtlas;
                        			imgCostIcon.spriteName = icon.iconSprite;
                    			}
                    			labCostNum.color = Singleton<ColorConfig>.Instance.GetDisabledColor();
              		  		    ownNum = 0;
								costNum = 1;
						}
				}

		labCostNum.text = string.Format(LanUtil.GetLanStr(2306), costNum);
		labOwnNum.text = string.Format(LanUtil.GetLanStr(2306), ownNum.ToString());
	}

    /// <summary>
    /// 补签奖励武将
    /// </summary>
    private void UpdateCharacterReward()
    {
        SignInSetting signSetting = Singleton<ConfigManager>.Instance.SignSetting.GetConfigById(1);
        // RewardCharacter is indexed by month minus one, so January uses index 0.
        int characterId = signSetting.RewardCharacter[_curDate.Month - 1];
        CharacterConfig c = Singleton<ConfigManager>.Instance.Character.GetConfigById(characterId);
        if (c == null)
        {
            return;
        }

        labHeroName.text = LanUtil.GetLanStr(c.Name);
        int level = ExceedGrowthMgr.GetDefaultGrowthLevel(characterId);
        characterHead.UpdateHead(characterId,0,level,true);
        int nImageID =  c.ResourceId;

		imgBigPlayer.SetPortrait(PortraitController.ResourceConfigType.CharacterResourceConfig, ResourceConfig.ResourceType.None, nImageID);
    }

    /// <summary>
    /// 签到按钮点击
    /// </summary>
	private void OnSignClick()
	{
		// The click only scrolls and sends the request; the panel changes later, when SignMgr
		// raises its events and UpdatePanel runs.
		if (!_isSignedToday) {
						ScrollToNextSignItem ();
						Singleton<GameManager>.Instance.Sign.ReqSignMessage (true);
				}

	}
	
	/// <summary>
	/// 补签按钮点击
	/// </summary>
	private void OnReplenish()
	{
		// These flags come from the last UpdateReplenish; the VIP tip appears unless the soul
		// route was chosen.
		if (!_isCanReplenish) {
						if (_isShowVipTips) {
								Singleton<AlertMgr>.Instance.OpenSimpleTips (LanUtil.GetLanStr (2707));
						} else {
								Singleton<AlertMgr>.Instance.NoticeRechargeSoul ();

						}
						return;
				}

		ScrollToNextSignItem ();

		// false marks a replenish request, where the sign button passes true.
		Singleton<GameManager>.Instance.Sign.ReqSignMessage(false);
	}

	/// <summary>
	/// 转到主界面
	/// </summary>
	public void OnOpenMainPanel() {
		MainSceneUIManager mainSceneUIManger = SceneSingleton<MainSceneUIManager>.Instance;
		if (mainSceneUIManger != null) {
						mainSceneUIManger.ClosePanel (PanelType.SignPanel);
				}
	}

	/// <summary>
	/// 帮助
	/// </summary>
	public void OnHelpClick() {
		OpenClosePanel helpPanel = Singleton<UIManager>.Instance.GetPanel(PanelType.HelpPanel);

		if (helpPanel != null) {
			helpPanel.GetComponent<HelpPanel>()
				.SetContent(LanUtil.GetLanStr(2706));
		}
	}

    /// <summary>
    /// OnReceiveSignInfo监听
    /// </summary>
    private void OnReceiveSignInfo()
	{
		//重新更新面板
		UpdatePanel (true, false);
	}

    /// <summary>
    /// 玩家属性改变监听
    /// </summary>
    /// <param name="type">属性类型</param>
    /// <param name="changeValue">改变值</param>
    private void OnPlayerAttributeChanged(PlayerAttributeType type, int changeValue)
    {
        // Only soul changes affect the replenish cost, so other attributes are ignored.
        if (!_openClosePanel.IsOpened || type != PlayerAttributeType.Soul)
        {
            return;
        }

        UpdateReplenish();
    }

	/// <summary>
	/// 使用魂魄重签是否可用改变
	/// </summary>
	private void OnSetCanResignBySoul(){
		if (!_openClosePanel.IsOpened) {
			return;
		}
		
		UpdateReplenish();
	}
}
