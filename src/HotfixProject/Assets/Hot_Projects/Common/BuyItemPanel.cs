/*
 * Shows one item for purchase from three sources, the regular shop, the million exchange and the
 * special shop, and passes the buy click to the matching manager. An OpenClosePanel open passes a
 * BuyItemInfo, and its system type picks one Update method. Each Update method reads price, stock
 * and description from its manager and hands them to SetShopInfo, which fills the shared labels
 * and the currency icon. The stored BuyItemInfo is the only state that display, buying and the
 * shop change callbacks share; those callbacks redraw only while the panel is open and showing
 * their system. Failed purchases show tip texts, and currency shortfalls go to
 * NoticeCurrencyNotEnough.
 */
using System.Text;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class BuyItemPanel : MonoBehaviour
{
	
	public ItemIconInfo itemIcon;
	/// <summary>
	/// 物品名称
	/// </summary>
	public UILabel labName;
	/// <summary>
	/// 物品拥有数量
	/// </summary>
	public UILabel labHaveCount;
	/// <summary>
	/// 物品描述
	/// </summary>
	public UILabel labDesc;
	
	/// <summary>
	/// 货币类型图片
	/// </summary>
	public UISprite imgMoneyType;
	/// <summary>
	/// 货币花费
	/// </summary>
	public UILabel labMoneyCost;
	
	public UILabel buyLab;
	
	public UIButton btnClose;
	public UIButton btnBuy;

	/// <summary>
	/// Run by the shop and special shop refreshes when the premium for the next purchase is higher
	/// than the premium for the first.
	/// </summary>
	public EventDelegate premiumEffect;
	
	/// <summary>
	/// Set on each open; it is null when the open parameter was not a BuyItemInfo, which turns
	/// buying and change refreshes into no-ops.
	/// </summary>
	BuyItemInfo _buyItemInfo;
	OpenClosePanel _openClosePanel;
	
	/// <summary>
	/// The open handler has to be attached before any Open call supplies the BuyItemInfo; all
	/// handlers bound here are unbound in OnDestroy except the OpenClosePanel one.
	/// </summary>
	void Awake()
	{
		_openClosePanel = GetComponent<OpenClosePanel>();
		_openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
		
		EventDelegate.Add(btnClose.onClick, OnClose);
		EventDelegate.Add(btnBuy.onClick,OnBuyItem);
		
		//Shop
		Singleton<GameManager>.Instance.Shop.OnShopItemChangeEvent += OnShopItemChange;
		//special shop
		Singleton<GameManager>.Instance.SpecialShopMgr.OnShopItemChangeEvent += OnSpecialShopItemChange;
	}
	
	void OnDestroy()
	{
		// GameManager may already be gone when the panel is destroyed, so unsubscribing is skipped
		// in that case.
		GameManager gameMgr = Singleton<GameManager>.Instance;
		if(gameMgr != null)
		{
			//Shop
			gameMgr.Shop.OnShopItemChangeEvent -= OnShopItemChange;
			
			//special shop
			gameMgr.SpecialShopMgr.OnShopItemChangeEvent -= OnSpecialShopItemChange;
		}
	}
	
	void OnPanelOpenStart(object param)
	{
		// A parameter of any other type leaves _buyItemInfo null and the labels as the previous
		// open left them.
		_buyItemInfo = param as BuyItemInfo;
		if(_buyItemInfo == null)
		{
			return;
		}
		
		// Any other system type leaves the panel content unchanged.
		SystemType sType = _buyItemInfo.systemType;
		// 商城物品信息
		if(sType == SystemType.Shop)
		{
			UpdateShopItemInfo();
		}
		// 百万豪礼物品信息
		else if(sType == SystemType.Million)
		{
			UpdateMillionItemInfo();
		}
		// 特惠商城物品信息
		else if(sType == SystemType.SpecialShop)
		{
			UpdateSpecialShopItemInfo();
		}
	}
	
	void OnShopItemChange(ShopType shopType, ShopItemInfo itemInfo)
	{
		// The callback's arguments are not compared, so any shop item change refreshes the shown
		// item.
		if(_openClosePanel.IsOpened == false || _buyItemInfo == null || _buyItemInfo.systemType != SystemType.Shop)
		{
			return;
		}
		
		UpdateShopItemInfo();
	}
	
	void UpdateShopItemInfo()
	{
		ShopMgr shopMgr = Singleton<GameManager>.Instance.Shop;
		ShopBaseInfo	shopBaseInfo = shopMgr.GetShopBaseInfo(_buyItemInfo.shopItemId);
		if(shopBaseInfo == null)
		{
			return;
		}
		int itemId = shopBaseInfo.ShopItemDetail.ItemId;
		// The base config comes from shopItemId, while the live slot is looked up by shop type and
		// index; the slot's ResNum drives both the premium tier and the buy button.
		ShopItemInfo info = 	shopMgr.GetShopItem (_buyItemInfo.shopType, _buyItemInfo.index);
		
		// Worked example: Times 5 and ResNum 3 give remainTimes 2, so the premium of tier 3 is
		// compared with tier 1, and a higher value runs premiumEffect.
		int remainTimes = shopBaseInfo.Times - info.ResNum;
		StorePremiumConfigs storePremiumConfigs = Singleton<ConfigManager>.Instance.StorePremiumConfig;
		float cost1Time = storePremiumConfigs.GetPremium (shopBaseInfo.PremiumType, remainTimes+1);
		float cost1rackrate = storePremiumConfigs.GetPremium (shopBaseInfo.PremiumType, 1);
		if(cost1Time > cost1rackrate){
			premiumEffect.Execute ();
		}
		
		
		// Above 1 the label is formatted with ResNum, exactly 1 uses a fixed text, and 0 or less
		// uses a third text and also disables the buy button.
		if(info.ResNum > 1)
		{
			buyLab.text = string.Format(LanUtil.GetLanStr(2112), info.ResNum);
		}
		else if(info.ResNum == 1)
		{
			buyLab.text = LanUtil.GetLanStr(2109);
		}
		else
		{
			buyLab.text = LanUtil.GetLanStr(2113);
		}
		btnBuy.isEnabled = info.ResNum > 0;
		
		// Price is asked of ShopMgr for this shop type and slot instead of being read from
		// shopBaseInfo.Price as the million branch does; the money check also goes by slot index.
		int price = shopMgr.GetItemPrice(_buyItemInfo.shopType, info);
		bool enoughMoney = shopMgr.CheckItemPrice (_buyItemInfo.shopType, _buyItemInfo.index);
		SetShopInfo(itemId,
		            IconSystemId.Shop,
		            shopBaseInfo.CommodityDesc,
		            shopBaseInfo.PriceType, 
		            price, 
		            shopBaseInfo.ShopItemDetail.ItemCount,
		            shopBaseInfo.CommodityName,
		            enoughMoney);
	}
	
	void UpdateMillionItemInfo()
	{
		// Million items come from MillionLuckMgr's store config and have no stock count here, so
		// the label is fixed and the buy button is always enabled.
		ShopBaseInfo shopBaseInfo = Singleton<GameManager>.Instance.MillionLuckMgr.GetMillionStoreConfig(_buyItemInfo.shopItemId);
		if(shopBaseInfo == null)
		{
			return;
		}
		
		int itemId = shopBaseInfo.ShopItemDetail.ItemId;
		
		
		// Affordability is checked through the static score check on the item id.
		bool isEnoughMoney = MillionLuckMgr.HasEnoughScoreToExchangeItem(_buyItemInfo.shopItemId);
		buyLab.text = LanUtil.GetLanStr(2109);
		btnBuy.isEnabled = true;
		SetShopInfo(itemId,
		            IconSystemId.Million,
		            shopBaseInfo.CommodityDesc,
		            shopBaseInfo.PriceType, 
		            shopBaseInfo.Price, 
		            shopBaseInfo.ShopItemDetail.ItemCount,
		            shopBaseInfo.CommodityName,
		            isEnoughMoney);
	}
	
	void OnSpecialShopItemChange(ShopItemInfo itemInfo)
	{
		if(_openClosePanel.IsOpened == false || _buyItemInfo == null || 
		   _buyItemInfo.systemType != SystemType.SpecialShop)
		{
			return;
		}
		
		UpdateSpecialShopItemInfo();
	}
	
	void UpdateSpecialShopItemInfo()
	{
		GameManager gameMgr = Singleton<GameManager>.Instance;
		
		// The base config is still read from the regular ShopMgr by shopItemId; only the slot
		// data, price and money check come from SpecialShopMgr.
		ShopBaseInfo shopBaseInfo = gameMgr.Shop.GetShopBaseInfo(_buyItemInfo.shopItemId);
		if(shopBaseInfo == null)
		{
			return;
		}
		int itemId = shopBaseInfo.ShopItemDetail.ItemId;
		
		SpecialShopMgr specialShopMgr = gameMgr.SpecialShopMgr;
		ShopItemInfo info = specialShopMgr.GetShopItem(_buyItemInfo.index);
		//special shop premium
		int remainTimes = shopBaseInfo.Times - info.ResNum;
		StorePremiumConfigs storePremiumConfigs = Singleton<ConfigManager>.Instance.StorePremiumConfig;
		float cost1Time = storePremiumConfigs.GetPremium (shopBaseInfo.PremiumType, remainTimes+1);
		float cost1rackrate = storePremiumConfigs.GetPremium (shopBaseInfo.PremiumType, 1);
		if(cost1Time > cost1rackrate){
			premiumEffect.Execute ();
		}
		
		if(info.ResNum > 1)
		{
			buyLab.text = string.Format(LanUtil.GetLanStr(2112), info.ResNum);
		}
		else if(info.ResNum == 1)
		{
			buyLab.text = LanUtil.GetLanStr(2109);
		}
		else
		{
			buyLab.text = LanUtil.GetLanStr(2113);
		}
		btnBuy.isEnabled = info.ResNum > 0;
		
		// These static helpers take the slot info itself rather than an index.
		int price = SpecialShopMgr.GetItemPrice(info);
		bool enoughMoney = SpecialShopMgr.CheckItemPrice(info);
		// Special shop items use the Shop icon system to look up their currency picture.
		SetShopInfo(itemId, 
		            IconSystemId.Shop,
		            shopBaseInfo.CommodityDesc,
		            shopBaseInfo.PriceType, 
		            price, 
		            shopBaseInfo.ShopItemDetail.ItemCount,
		            shopBaseInfo.CommodityName,
		            enoughMoney);
	}
	
	/// <summary>
	/// 设置显示的数据
	/// </summary>
	/// <param name="itemId">Item identifier.</param>
	/// <param name="iconSystem">Icon system of the price icon.</param>
	/// <param name="priceType">Price type.</param>
	/// <param name="price">Price.</param>
	/// <param name="enoughMoney">If set to <c>true</c> enough money.</param>
	void SetShopInfo(int itemId, IconSystemId iconSystem, int desc, int priceType, int price, int count, int name, bool enoughMoney)
	{
		// Every shared field is overwritten here; the owned count falls back to 0 when ItemMgr has
		// no entry for the item.
		itemIcon.SetItemEx(itemId);
		
		ItemInfo itemInfo = Singleton<GameManager>.Instance.ItemMgr.GetItemInfo(itemId);
		labHaveCount.text = string.Format(LanUtil.GetLanStr(48), itemInfo == null ? 0 : itemInfo.ItemCount);
		labDesc.text = ItemMgr.GetItemDescription(itemId, desc);
		labMoneyCost.text = string.Format(LanUtil.GetLanStr(2306), price);
		// Colour entry 13 is used when the player can afford the price and entry 14 when not.
		labMoneyCost.color = enoughMoney ? Singleton<ColorConfig>.Instance.GetColor(13) : Singleton<ColorConfig>.Instance.GetColor(14);
		{
			// The global StringBuilder is shared, so it is cleared before the name is built; the
			// count is appended with the same format text as the cost.
			StringBuilder sb = Global.defaultStringBuilder;
			sb.Clear();
			labName.text = sb.Append(LanUtil.GetLanStr(name)).Append(string.Format(LanUtil.GetLanStr(2306), count)).ToString();
		}
		//CurrcyPic
		int iconId = Singleton<ConfigManager>.Instance.IconConfig.GetIconId(iconSystem, priceType);
		{
			// The currency sprite is only replaced when a resource exists for the icon id;
			// otherwise the previous sprite stays.
			ResourceConfig outRc = null;
			ResourceConfig.Resource rp = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out outRc);
			if(rp != null)
			{
				imgMoneyType.atlas = outRc.IconAtlas;
				imgMoneyType.spriteName = rp.iconSprite;
			}
		}
	}
	
	void OnBuyItem()
	{
		// Ignored until an open has supplied a BuyItemInfo.
		if(_buyItemInfo == null)
		{
			return;
		}
		
		//购买
		SystemType sType = _buyItemInfo.systemType;
		if(sType == SystemType.Shop)
		{
			BuyShopItem();
		}
		else if(sType == SystemType.Million)
		{
			BuyMillionItem();
			// Only million exchanges close the panel after the attempt, whatever its result; shop
			// purchases keep it open, and the change events then refresh it.
			OnClose();
		}
		else if(sType == SystemType.SpecialShop)
		{
			BuySpecialShopItem();
		}
	}
	
	void BuyShopItem()
	{
		ShopType shopType = _buyItemInfo.shopType;
		ShopMgr shopMgr = Singleton<GameManager>.Instance.Shop;
		// Results other than MaxNum and CurrencyNotEnough, including success, show nothing here.
		CheckBuyResult result = shopMgr.BuyShopItem(shopType, _buyItemInfo.index);
		if(result == CheckBuyResult.MaxNum)
		{
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(3702));
		}
		else if(result == CheckBuyResult.CurrencyNotEnough)
		{
			CurrencyType currencyType = shopMgr.GetItemCurrencyType(shopType, _buyItemInfo.index);
			NoticeCurrencyNotEnough(currencyType);
		}
	}
	
	void BuyMillionItem()
	{
		AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
		
		MillionLuckMgr.ExchangeResult result = Singleton<GameManager>.Instance.MillionLuckMgr.ExchangeMillionItem(_buyItemInfo.shopItemId);
		if(result == MillionLuckMgr.ExchangeResult.ScoreNotEnough)
		{
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(104002));
		}
		else if(result == MillionLuckMgr.ExchangeResult.MaxItemNum)
		{
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(3702));
		}
	}
	
	void BuySpecialShopItem()
	{
		SpecialShopMgr specialShopMgr = Singleton<GameManager>.Instance.SpecialShopMgr;
		// The special shop adds a NotOpen result with its own tip.
		CheckBuyResult result = specialShopMgr.BuyShopItem(_buyItemInfo.index);
		
		if(result == CheckBuyResult.MaxNum)
		{
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(3702));
		}
		else if(result == CheckBuyResult.NotOpen)
		{
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(3737));
		}
		else if(result == CheckBuyResult.CurrencyNotEnough)
		{
			CurrencyType currencyType = specialShopMgr.GetItemCurrencyType(_buyItemInfo.index);
			NoticeCurrencyNotEnough(currencyType);
		}
	}
	
	/// <summary>
	/// Gold and Soul open the exchange and recharge prompts, each point currency shows its own tip,
	/// and any other currency shows nothing.
	/// </summary>
	void NoticeCurrencyNotEnough(CurrencyType currencyType)
	{
		AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
		if(currencyType == CurrencyType.Gold)
		{
			alertMgr.NoticeExchangeGold();
		}
		else if(currencyType == CurrencyType.Soul)
		{
			alertMgr.NoticeRechargeSoul();
		}
		else if(currencyType == CurrencyType.ArenaPoint)
		{
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(3708));
		}
		else if(currencyType == CurrencyType.GangContributePoint )
		{
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(4674));
		}
		else if(currencyType == CurrencyType.RankPoint )
		{
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(3724));
		}
		else if(currencyType == CurrencyType.SoulTrialPoint)
		{
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(2900));
		}
		else if(currencyType == CurrencyType.WorldBossPoint)
		{
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(101225));
		}
	}
	
	
	/// <summary>
	/// Also called after every million exchange attempt.
	/// </summary>
	public void OnClose()
	{
		_openClosePanel.Close(false);
	}
}
