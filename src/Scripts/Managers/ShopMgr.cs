/*
 * Keeps the client-side cache of every shop's stock, the per-commodity base data, and the
 * discount, free-refresh and VIP soul-refresh flags, and sends the shop requests. Server replies
 * arrive through the Protocol handlers wired in Init: base info rebuilds _shopBaseInfo and prunes
 * stale stock, shop info creates or updates a ShopInfo, and buy replies lower one item's remaining
 * count. A one-second timer counts down each shop's refresh and asks again for its stock when the
 * count reaches zero. Activity, VIP, item and player-level events from other managers recompute
 * the flags and raise this class's own events. Purchases pass through CanBuyItem first, which
 * applies the same price formula as the UI helpers.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopMgr : GameSystem
{
    /// <summary>
    /// Discounts are stored in units of one ten-thousandth, so 10000 means full price and 8000
    /// means 80%; GetItemPrice multiplies by 0.0001 to turn the stored value into a factor.
    /// </summary>
    public const int BASE_DISCOUNT = 10000;

    private int _puyuanShoppingTimes;
    private bool _isPuyuanShopOpen;
    private bool _isPuyuanShopInfoChanged;

    /// <summary>
    /// Each ShopInfo is held both here, for lookup by type, and in _shopList, for ordered
    /// iteration. Both refer to the same object, so a change made through one is seen through the
    /// other.
    /// </summary>
    private Dictionary<ShopType, ShopInfo> _shopDic = new Dictionary<ShopType, ShopInfo>();
    private List<ShopInfo> _shopList = new List<ShopInfo>();
    /// <summary>
    /// Keyed by CommodityID, which is the same id that ShopItemInfo.ShopItemId refers to.
    /// ShopItemInfo holds stock and ShopBaseInfo holds the price, premium and item data.
    /// </summary>
    private Dictionary<int, ShopBaseInfo> _shopBaseInfo = new Dictionary<int, ShopBaseInfo>();
    private TimerEvent _timerEvent = null;

    public event Callback OnShopBuyEvent = null;
    public event Callback<ShopType> OnShopInfoChangedEvent = null;
    public event Callback<ShopType> ShopDiscountChangedEvent = null;
    public event Callback<ShopType, ShopItemInfo> OnShopItemChangeEvent = null;
    public event Callback<ShopType> OnShopRefreshStateChangedEvent = null;
    public event Callback<int> OnPuyuanShoppingTimesChangeEvent = null;
    public event Callback OnPuyuanShopLevelChangeEvent = null;
    public event Callback OnShopRefreshTimeUpdateEvent = null;
    public event Callback PuyuanShopInfoChangedEvent = null;
    public event Callback BaseInfoChangedEvent = null;

    public ShopMgr()
    {
        // The timer repeats every 1.0 second in unscaled time, so refresh countdowns keep running
        // while the game's time scale is changed or paused.
        _timerEvent = TimerEventMgr.Instance.Add(1.0f, RefreshCDTick, 0, 1.0f, TimeType.Unscaled);
    }

    public override void Destroy()
    {
        // Each singleton is checked for null before unsubscribing, so Destroy still runs when the
        // network or game manager is already gone. These lines remove exactly the handlers that
        // Init added.
        UnityNetWork network = UnityNetWork.Instance;
        if (network != null)
        {
            Protocol protocol = network.Protocol;
            protocol.OnResShopBaseInfoMessage -= ResShopBaseInfo;
            protocol.OnResShopInfoMessage -= ResShopInfo;
            protocol.OnResShopBuyMessage -= ResBuyShopItem;
            protocol.OnResShopPuyuanTimesMessage -= ResShopPuyuanTimes;
        }

        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.Mission.OnLevelRecordChangedEvent -= OnLeveRecordChanged;
            gameMgr.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChanged;
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameMgr.VipMgr.OnVipPrivilegeChangeEvent -= OnVipPrivilegeChange;
            gameMgr.CampMgr.OnActivitiesChangeEvent -= OnActivitiesChange;
            gameMgr.CampMgr.OnActivityChangeEvent -= OnActivityChange;
        }

        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
    }

    public override void Init()
    {
        // Init dereferences both singletons without checks, so they must exist before it runs.
        // Every handler added here must also be removed in Destroy.
        Protocol protocol = UnityNetWork.Instance.Protocol;
        protocol.OnResShopBaseInfoMessage += ResShopBaseInfo;
        protocol.OnResShopInfoMessage += ResShopInfo;
        protocol.OnResShopBuyMessage += ResBuyShopItem;
        protocol.OnResShopPuyuanTimesMessage += ResShopPuyuanTimes;

        GameManager gameMgr = GameManager.Instance;
        gameMgr.Mission.OnLevelRecordChangedEvent += OnLeveRecordChanged;
        gameMgr.ItemMgr.OnItemInfoChangedEvent += OnItemInfoChanged;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gameMgr.VipMgr.OnVipPrivilegeChangeEvent += OnVipPrivilegeChange;
        gameMgr.CampMgr.OnActivitiesChangeEvent += OnActivitiesChange;
        gameMgr.CampMgr.OnActivityChangeEvent += OnActivityChange;
    }

    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        // Only a fresh login clears the per-shop caches. _shopBaseInfo is kept and is replaced
        // only when ResShopBaseInfo runs.
        _puyuanShoppingTimes = 0;
        _shopDic.Clear();
        _shopList.Clear();
    }

    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        // The open flag is reset and then recomputed right away from the level record. This must
        // come before the reconnect requests below, because ReqShopInfo drops PuyuanShop requests
        // while the flag is false.
        _isPuyuanShopOpen = false;
        OnLeveRecordChanged();

        GameManager gameManager = GameManager.Instance;
        // On a reconnect login, stock is asked for again for each shop whose system is unlocked.
        // With no reconnect, shops are filled later by the timer or by explicit requests.
        if(gameManager.IsReconnectLogin)
        {
            SystemUnlockMgr systemUnlockMgr = gameManager.SystemUnLockMgr;
            if (systemUnlockMgr.IsSystemUnlock(SystemType.Shop))
            {
                ReqShopInfo(ShopType.PuyuanShop);
            }
            if (systemUnlockMgr.IsSystemUnlock(SystemType.Arena))
            {
                ReqShopInfo(ShopType.ArenaShop);
            }
            if (systemUnlockMgr.IsSystemUnlock(SystemType.Soultrial))
            {
                ReqShopInfo(ShopType.SoulTrialShop);
            }
            if(systemUnlockMgr.IsSystemUnlock(SystemType.Gang))
            {
                ReqShopInfo(ShopType.GangShop);
            }
            if (systemUnlockMgr.IsSystemUnlock(SystemType.Ranking))
            {
                ReqShopInfo(ShopType.RankingShop);
            }
            if (systemUnlockMgr.IsSystemUnlock(SystemType.WorldBossShop))
            {
                ReqShopInfo(ShopType.WorldBossShop);
            }
        }
    }

    private void ResShopPuyuanTimes(Message msg)
    {
        ResShopPuyuanTimesMessage message = msg as ResShopPuyuanTimesMessage;
        // The change is judged before the overwrite, so a reply that repeats the current count
        // raises no event.
        bool isChanged = (message.Times != _puyuanShoppingTimes);
        _puyuanShoppingTimes = message.Times;

        if (isChanged && OnPuyuanShoppingTimesChangeEvent != null)
        {
            OnPuyuanShoppingTimesChangeEvent(_puyuanShoppingTimes);
        }
    }

    private void ResShopBaseInfo(Message msg)
    {
        // The table is rebuilt from scratch. Any commodity missing from the new message becomes
        // unknown to GetShopBaseInfo and to the price checks.
        _shopBaseInfo.Clear();

        ResShopBaseInfoMessage message = msg as ResShopBaseInfoMessage;
        List<ShopBaseInfo> infos = message.GetInfos();
        for (int i = 0; i < infos.Count; ++i )
        {
            ShopBaseInfo shopInfo = infos[i];
            // If an id appears twice, the first entry wins and later ones are only logged in debug
            // builds.
            if(_shopBaseInfo.ContainsKey(shopInfo.CommodityID))
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("ResShopBaseInfoMessage shopInfo:{0} is already in _shopBaseInfoList", shopInfo.CommodityID));
                }
            }
            else
            {
                _shopBaseInfo.Add(shopInfo.CommodityID, shopInfo);
            }
        }

        // Cached stock entries whose commodity no longer exists in the new base info are pruned,
        // so later price lookups do not hit a missing ShopBaseInfo.
        for (int i = 0; i < _shopList.Count; ++i)
        {
            ShopInfo shopInfo = _shopList[i];
            RemoveOldCacheItem(shopInfo.ItemList);

            ShopInfo realShopInfo = GetShopInfo(shopInfo.Type);
            RemoveOldCacheItem(realShopInfo.ItemList);
        }

        if(BaseInfoChangedEvent != null)
        {
            BaseInfoChangedEvent();
        }
    }

    private void RemoveOldCacheItem(List<ShopItemInfo> itemList)
    {
        // Removing at j shifts the next element into slot j, so --j makes the loop check that slot
        // again. For example, with ids [5,9,7] where 9 is unknown, the list becomes [5,7] and 7 is
        // still checked.
        for (int j = 0; j < itemList.Count; ++j)
        {
            ShopItemInfo shopItem = itemList[j];
            if (!_shopBaseInfo.ContainsKey(shopItem.ShopItemId))
            {
                itemList.RemoveAt(j);
                --j;
            }
        }
    }

    private void ResShopInfo(Message msg)
    {
        ResShopInfoMessage message = msg as ResShopInfoMessage;
        ShopType messageShopType = (ShopType)message.Type;

        ShopInfo shopInfo = null;
        // A shop type seen for the first time gets a new ShopInfo, which is added to both the
        // dictionary and the list. Later messages for that type update the same object.
        if (!_shopDic.TryGetValue(messageShopType, out shopInfo))
        {
            shopInfo = new ShopInfo();
            shopInfo.Type = messageShopType;
            _shopDic.Add(messageShopType, shopInfo);
            _shopList.Add(shopInfo);
        }

        // The item list is replaced wholesale with the server's list rather than merged into the
        // old one.
        shopInfo.ItemList = message.GetInfo();
        shopInfo.InitRefreshCD(message.NextRefreshTime);

        CampMgr campMgr = GameManager.Instance.CampMgr;

        int discount = campMgr.GetOpenedSystemParam(CampType.ShopDiscount, (int)messageShopType);
        // GetOpenedSystemParam returns -1 when no discount activity applies to this shop, and the
        // base 10000 (full price) is used in that case. Free refresh is on for any value other
        // than -1.
        shopInfo.DiscountNum = (discount == -1 ? BASE_DISCOUNT : discount);
        shopInfo.IsFreeRefresh = !(campMgr.GetOpenedSystemParam(CampType.ShopFreeRefresh, (int)messageShopType) == -1);
        UpdateIsEnableSoulRefresh(shopInfo);

        if (messageShopType == ShopType.PuyuanShop)
        {
            // A PuyuanShop reply also brings the shop level up to date with the player's level and
            // raises the changed flag, which fires PuyuanShopInfoChangedEvent if the flag was
            // clear.
            UpdatePuyuanShopLevel();

            IsPuyuanShopInfoChanged = true;
        }

        if (OnShopInfoChangedEvent != null)
        {
            OnShopInfoChangedEvent(messageShopType);
        }
    }

    private void ResBuyShopItem(Message msg)
    {             
        ResShopBuyMessage message = msg as ResShopBuyMessage;
        // An Index above zero is treated as success. The bought slot is lowered by one locally
        // rather than fetching the whole shop again.
        if (message.Index > 0)
        {
            ReduceShopItemCount((ShopType)message.Type, message.Index, 1);

            if(OnShopBuyEvent != null)
            {
                OnShopBuyEvent();
            }
        }
        else if (Global.DEBUG)
        {
            Debug.LogWarning("shopping failed：" + message.Index.ToString());
        }
    }

    public void ReqShopInfo(ShopType type)
    {
        // Requests for PuyuanShop are dropped silently until OnLeveRecordChanged has opened it.
        if (type == ShopType.PuyuanShop && !_isPuyuanShopOpen)
        {
            return;
        }

        ReqShopInfoMessage message = new ReqShopInfoMessage();
        message.Type = (int)type;
        
        UnityNetWork.Instance.SendMessage(message, false);
        
        if(Global.LOG)
        {
            Debug.Log("Send ReqShopInfoMessage");
        }
    }

    /// <summary>
    /// This stays private so that every purchase goes through BuyShopItem and its CanBuyItem checks
    /// first.
    /// </summary>
    private void ReqBuyShopItem(ShopType type, int index)
    {         
        ReqShopBuyMessage message = new ReqShopBuyMessage();
        message.Index = index;   
        message.Type = (int)type;

        UnityNetWork.Instance.SendMessage(message, false);

        if (Global.LOG)
        {
            Debug.Log("Send ReqShopBuyMessage index: " + index + " type: " + (int)type);
        }
    }

    public void ReqRefreshShop(ShopType type)
    {
        // The PuyuanShop gate here works the same way as in ReqShopInfo.
        if (type == ShopType.PuyuanShop && !_isPuyuanShopOpen)
        {
            return;
        }

        ReqShopRefreshMessage message = new ReqShopRefreshMessage();
        message.Type = (int)type;

        UnityNetWork.Instance.SendMessage(message, false);
    }

    private void RefreshCDTick()
    {
        for(int i=0; i<_shopList.Count; ++i)
        { 
            ShopInfo shopInfo = _shopList[i];
            // The request is sent in each tick where RefreshCD reads exactly 0. It is repeated
            // every second until a reply calls InitRefreshCD with a new time.
            shopInfo.UpdateRefreshCD();
            if(shopInfo.RefreshCD == 0.0f)
            {
                ReqShopInfo(shopInfo.Type);
            }
        }

        // This event fires every second whether or not any countdown changed, so listeners can
        // redraw timers.
        if(OnShopRefreshTimeUpdateEvent != null)
        {
            OnShopRefreshTimeUpdateEvent();
        }
    }

    private void ReduceShopItemCount(ShopType type, int index, int reduceCount)
    {
        ShopItemInfo shopItem = GetShopItem(type, index);
        if(shopItem == null)
        {
            return;
        }

        // The reduction is clamped so ResNum never drops below zero. For example, ResNum 0 and
        // reduceCount 1 gives a reduction of 0.
        if (shopItem.ResNum < reduceCount)
        {
            reduceCount = shopItem.ResNum;
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Shop item count {0} is less than reduce count {1}!", shopItem.ResNum, reduceCount));
            }
        }

        shopItem.ResNum = shopItem.ResNum - reduceCount;

        if(OnShopItemChangeEvent != null)
        {
            OnShopItemChangeEvent(type, shopItem);
        }
    }

    public ShopItemInfo GetShopItem(ShopType type, int index)
    {
        ShopInfo shopInfo = GetShopInfo(type);
        if(shopInfo == null)
        {
            return null;
        }

        return shopInfo.GetItemByIndex(index);
    }

    /// <summary>
    /// This is a lighter check than CanBuyItem. It tests only whether the shop is open, the slot
    /// and base info exist, and the player has enough currency, and it skips stock and the item
    /// cap.
    /// </summary>
    public bool CheckItemPrice(ShopType type, int index)
    {
        if (!_isPuyuanShopOpen && type == ShopType.PuyuanShop)
        {
            return false;
        }

        ShopItemInfo shopItem = GetShopItem(type, index);
        if (shopItem == null)
        {
            return false;
        }

        ShopBaseInfo shopBaseInfo = GetShopBaseInfo(shopItem.ShopItemId);
        if (shopBaseInfo == null)
        {
            return false;
        }

        int price = GetItemPrice(type, shopItem);
        CurrencyType currencyType = (CurrencyType)shopBaseInfo.PriceType;
        float currency = GameManager.Instance.MainPlayer.GetCurrency(currencyType);
        return currency >= price;
    }

    /// <summary>
    /// When the slot is not found, Gold is returned as the default currency.
    /// </summary>
    public CurrencyType GetItemCurrencyType(ShopType type, int index)
    {
        ShopItemInfo shopItemInfo = GetShopItem(type, index);
        if (shopItemInfo == null)
        {
            return CurrencyType.Gold;
        }

        ShopBaseInfo shopBaseInfo = GetShopBaseInfo(shopItemInfo.ShopItemId);
        return (CurrencyType)shopBaseInfo.PriceType;
    }

    public int GetItemPrice(ShopType shopType, ShopItemInfo item)
    {
        ConfigManager configMgr = ConfigManager.Instance;

        ShopBaseInfo shopBaseInfo = GetShopBaseInfo(item.ShopItemId);
        // Purchases made so far equal the configured Times minus the remaining ResNum, and the
        // premium is looked up for the next purchase. For example, Times 5 and ResNum 3 means 2
        // were bought, so the premium for purchase 3 is used.
        int buyTimes = shopBaseInfo.Times - item.ResNum;
        float premium = configMgr.StorePremiumConfig.GetPremium(shopBaseInfo.PremiumType, buyTimes + 1);
        ShopInfo shopInfo = GetShopInfo(shopType);
        float discount = shopInfo.DiscountNum * 0.0001f;

        // For example, Price 200, DiscountNum 8000 (0.8) and premium 1.5 give 200 × 0.8 × 1.5 =
        // 240. The result is rounded to an int.
        int price = MathUtil.RoundToInt(shopBaseInfo.Price * discount * premium);
        return price;
    }

    /// <summary>
    /// The checks run in a fixed order, and the first failure decides the result: NotOpen,
    /// NotExist, SellOut, NotSell, MaxNum, then CurrencyNotEnough. A sold-out slot therefore
    /// reports SellOut even when currency is also short.
    /// </summary>
    public CheckBuyResult CanBuyItem(ShopType type, int index)
    {
        if (!_isPuyuanShopOpen && type == ShopType.PuyuanShop)
        {
            return CheckBuyResult.NotOpen;
        }

        ShopItemInfo shopItem = GetShopItem(type, index);
        if (shopItem == null)
        {
            return CheckBuyResult.NotExist;
        }

        if (shopItem.ResNum <= 0)
        {
            return CheckBuyResult.SellOut;
        }

        ShopBaseInfo shopBaseInfo = GetShopBaseInfo(shopItem.ShopItemId);
        if (shopBaseInfo == null)
        {
            return CheckBuyResult.NotSell;
        }

        ItemInfo itemInfo = shopBaseInfo.ShopItemDetail;
        int itemId = itemInfo.ItemId;
        int haveCount = GameManager.Instance.ItemMgr.GetItemCount(itemId);
        ItemConfig config = ConfigManager.Instance.Item.GetConfigById(itemId);
        // The cap counts the whole bundle. For example, a bundle of 10 with 95 owned and a
        // Maxcount of 100 gives 105 > 100, so the result is MaxNum.
        if (itemInfo.ItemCount + haveCount > config.Maxcount)
        {
            return CheckBuyResult.MaxNum;
        }

        int price = GetItemPrice(type, shopItem);

        CurrencyType currencyType = (CurrencyType)shopBaseInfo.PriceType;
        float currency = GameManager.Instance.MainPlayer.GetCurrency(currencyType);
        if (currency < price)
        {
            return CheckBuyResult.CurrencyNotEnough;
        }

        return CheckBuyResult.Success;
    }
   
    /// <summary>
    /// The request is sent only on Success, and the check result is returned either way so the
    /// caller can report failures. The local stock changes only when the server's buy reply
    /// arrives.
    /// </summary>
    public CheckBuyResult BuyShopItem(ShopType type, int index)
    {
        CheckBuyResult checkBuyResult = CanBuyItem(type, index);
        if (checkBuyResult == CheckBuyResult.Success)
        {
            ReqBuyShopItem(type, index);
        }

        return checkBuyResult;
    }    

    public static int GetSellOutNoticeText(ShopType type)
    {
        StoreTypeConfig shopConfig = Singleton<ConfigManager>.Instance.StoreTypeConfig.GetConfigById((int)type);
        // Random.Range with int arguments excludes the upper bound, so any index into Note can be
        // picked with equal chance.
        int rand = Random.Range(0, shopConfig.Note.Length);
        return shopConfig.Note[rand];
    }

    public static ItemInfo GetRefreshShopItem(ShopType type)
    {
        StoreTypeConfig shopConfig = Singleton<ConfigManager>.Instance.StoreTypeConfig.GetConfigById((int)type);
        return GameManager.Instance.ItemMgr.GetItemInfo(shopConfig.RefreshItem);
    }

    public static int GetRefreshShopItemId(ShopType type)
    {
        StoreTypeConfig shopConfig = Singleton<ConfigManager>.Instance.StoreTypeConfig.GetConfigById((int)type);
        return shopConfig.RefreshItem;
    }

    public static int GetRefreshShopSoulNum(ShopType type)
    {
        StoreTypeConfig shopConfig = Singleton<ConfigManager>.Instance.StoreTypeConfig.GetConfigById((int)type);
        return shopConfig.RefreshSoul;
    }

    /// <summary>
    /// This reads the same RefreshItem field as GetRefreshShopItemId.
    /// </summary>
    public static int GetRefreshItemId(ShopType type)
    {
        StoreTypeConfig shopConfig = Singleton<ConfigManager>.Instance.StoreTypeConfig.GetConfigById((int)type);
        return shopConfig.RefreshItem;
    }

    /// <summary>
    /// Item mode needs at least one refresh item and Soul mode needs enough soul. In None mode the
    /// refresh item is tried first and soul is the fallback, so either one is enough.
    /// </summary>
    public bool CanForceRefreshShop(ShopType type, RefreshShopType refreshType = RefreshShopType.None)
    {
        if (type == ShopType.PuyuanShop && !_isPuyuanShopOpen)
        {
            return false;
        }

        MainPlayer player = GameManager.Instance.MainPlayer;
        if (refreshType == RefreshShopType.Item)
        {
            ItemInfo refreshItem = GetRefreshShopItem(type);
            if(refreshItem != null)
            {
                return refreshItem.ItemCount > 0;
            }
            else
            {
                return false;
            }
        }     
        else if(refreshType == RefreshShopType.Soul)
        {    
            return player.PlayerInfo.Soul >= GetRefreshShopSoulNum(type); 
        }
        else 
        {
            ItemInfo refreshItem = GetRefreshShopItem(type);
            if (refreshItem != null && refreshItem.ItemCount > 0)
            {
                return true;
            }

            return player.PlayerInfo.Soul >= GetRefreshShopSoulNum(type);
        }
    }

    public ShopInfo GetShopInfo(ShopType type)
    {
        ShopInfo shopInfo = null;
        // GetShopInfo and FindShopInfo do the same lookup and both return null when the shop is
        // missing. This one also logs a warning in debug builds.
        if(!_shopDic.TryGetValue(type, out shopInfo) && Global.DEBUG)
        {
            Debug.LogWarning("Failed to find shop: " + type);
        }

        return shopInfo;
    }

    public ShopInfo FindShopInfo(ShopType type)
    {
        ShopInfo shopInfo = null;
        _shopDic.TryGetValue(type, out shopInfo);
        return shopInfo;
    }

    public static StoreSetting ShopSetting
    {
        get
        {
            // Shop settings are always read from the config row with id 1.
            return ConfigManager.Instance.StoreSetting.GetConfigById(1);
        }
    }

    public void OnLeveRecordChanged()
    {
        // Once opened, the PuyuanShop stays open. Only OnStart with isInit resets the flag, so
        // later level records are ignored until then.
        if (_isPuyuanShopOpen)
        {
            return;
        }
        
        GameManager gameManager = GameManager.Instance;
        // The shop opens when the last cleared Normal-difficulty level id reaches the configured
        // NeedLevel, and the Shop system is then marked unlocked.
        _isPuyuanShopOpen = gameManager.Mission.GetLastLevelDifficultId(LevelDifficulty.Normal) >= ShopSetting.NeedLevel;
        if (_isPuyuanShopOpen)
        {
            gameManager.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Shop, true);
        }
    }

    private void OnItemInfoChanged(ItemInfo item, int oldCount)
    {
        // A result of -1 means the item is not any shop's refresh item. Otherwise a change in that
        // item's count may change whether the shop can be refreshed.
        int shopType = ConfigManager.Instance.StoreTypeConfig.GetShopTypeByRefreshItem(item.ItemId);
        if (shopType != -1 && OnShopRefreshStateChangedEvent != null)
        {
            OnShopRefreshStateChangedEvent((ShopType)shopType);
        }
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        if(type != PlayerAttributeType.Level)
        {
            return;
        }

        UpdatePuyuanShopLevel();       
    }

    private void UpdatePuyuanShopLevel()
    {
        ShopInfo info = GetShopInfo(ShopType.PuyuanShop);
        if (info == null)
        {
            return;
        }

        StoreLevelConfigs configs = ConfigManager.Instance.StoreLevelConfig;
        MainPlayer player = GameManager.Instance.MainPlayer;
        int tempLevel = info.Level;
        // The level climbs one step at a time while the next level's config exists and needs no
        // more than the player's level. For example, shop level 2, level 3 needing 20, level 4
        // needing 30 and a player at 25 gives level 3. The level only ever rises.
        while (true)
        {
            StoreLevelConfig config = configs.FindConfigById(info.Level + 1);
            if (config == null)
            {
                break;
            }

            int playerLevel = player.PlayerInfo.PlayerLevel;
            if (config.CharacterLevel <= playerLevel)
            {
                ++info.Level;
            }
            else
            {
                break;
            }
        }

        if (tempLevel != info.Level)
        {
            IsPuyuanShopInfoChanged = true;

            if (OnPuyuanShopLevelChangeEvent != null)
            {
                OnPuyuanShopLevelChangeEvent();
            }
        }
    }

    private void OnVipPrivilegeChange()
    {
        for(int i=0; i<_shopList.Count; ++i)
        {
            // The event is raised only for shops whose soul-refresh flag actually flipped under
            // the new VIP privileges.
            if(UpdateIsEnableSoulRefresh(_shopList[i]) && OnShopRefreshStateChangedEvent != null)
            {
                OnShopRefreshStateChangedEvent(_shopList[i].Type);
            }
        }
    }

    private bool UpdateIsEnableSoulRefresh(ShopInfo shopInfo)
    {
        PrivilegeInfo info = GetShopVipInfo(shopInfo.Type);
        bool oldValue = shopInfo.IsEnableSoulRefresh;
        shopInfo.IsEnableSoulRefresh = info.IsFunctionOpen();

        // Returns true only when the flag changed, which lets callers skip events that would do
        // nothing.
        return oldValue != shopInfo.IsEnableSoulRefresh;
    }

    public PrivilegeInfo GetShopVipInfo(ShopType type)
    {
        VipMgr vipMgr = GameManager.Instance.VipMgr;
        if (type == ShopType.PuyuanShop)
        {
            return vipMgr.GetVipInfo(PrivilegeID.PuyuanShopRefresh);
        }
        else if (type == ShopType.ArenaShop)
        {
            return vipMgr.GetVipInfo(PrivilegeID.ArenaShopRefresh);
        }
        else if(type == ShopType.SoulTrialShop)
        {
            return vipMgr.GetVipInfo(PrivilegeID.SoulTrialShopRefresh);
        }
        else if(type == ShopType.GangShop)
        {
            return vipMgr.GetVipInfo(PrivilegeID.GangShopRefresh);
        }
        else if (type == ShopType.RankingShop)
        {
            return vipMgr.GetVipInfo(PrivilegeID.RankingShopRefresh);
        }
        else if (type == ShopType.WorldBossShop)
        {
            return vipMgr.GetVipInfo(PrivilegeID.WorldBossRefresh);
        }

        // Shop types without a matching refresh privilege get the VIP manager's invalid privilege
        // info.
        return vipMgr.InvalidPrivilegeInfo;
    }

    public int PuyuanShoppingTimes 
    { 
        get 
        {
            return _puyuanShoppingTimes; 
        } 
    }

    public bool IsPuyuanShopOpen
    {
        get { return _isPuyuanShopOpen; }
    }

    public bool IsPuyuanShopInfoChanged
    {
        get
        {
            return _isPuyuanShopInfoChanged;
        }

        private set
        {
            // Setting the same value again does nothing, so PuyuanShopInfoChangedEvent fires only
            // on a real transition between set and cleared.
            if (_isPuyuanShopInfoChanged == value)
            {
                return;
            }

            _isPuyuanShopInfoChanged = value;
            if (PuyuanShopInfoChangedEvent != null)
            {
                PuyuanShopInfoChangedEvent();
            }
        }
    }

    /// <summary>
    /// Callers clear the flag through this method, since the setter is private. Clearing it also
    /// fires PuyuanShopInfoChangedEvent when the flag was set.
    /// </summary>
    public void ClearPuyuanShopInfoChangedFlag()
    {
        IsPuyuanShopInfoChanged = false;
    }

    /// <summary>
    /// A bulk activity change recomputes both the discount and free refresh. A single-activity
    /// change recomputes only the part it names.
    /// </summary>
    private void OnActivitiesChange()
    {
        UpdateShopDiscountActivity();
        UpdateShopFreeRefresh();
    }

    private void OnActivityChange(CampType type)
    {
        if (type == CampType.ShopDiscount)
        {
            UpdateShopDiscountActivity();
        } 
        else if(type == CampType.ShopFreeRefresh)
        {
            UpdateShopFreeRefresh();
        }
    }

    private void UpdateShopDiscountActivity()
    {        
        CampMgr campMgr = GameManager.Instance.CampMgr;
        for(int i=0; i<_shopList.Count; ++i)
        {
            ShopInfo shopInfo = _shopList[i];
            // The same -1 rule as ResShopInfo applies. The discount event fires only for shops
            // whose value actually differs.
            int discount = BASE_DISCOUNT;
            int param = campMgr.GetOpenedSystemParam(CampType.ShopDiscount, (int)shopInfo.Type);
            if (param != -1)
            {
                discount = param;
            }

            if (shopInfo.DiscountNum != discount)
            {
                shopInfo.DiscountNum = discount;

                if(ShopDiscountChangedEvent != null)
                {
                    ShopDiscountChangedEvent(shopInfo.Type);
                }
            }
        }
    }

    private void UpdateShopFreeRefresh()
    {
        CampMgr campMgr = GameManager.Instance.CampMgr;
        for (int i = 0; i < _shopList.Count; ++i)
        {
            ShopInfo shopInfo = _shopList[i];
            // Free refresh is on whenever the activity parameter is anything other than -1. The
            // event fires only when the flag changes.
            bool isFreeRefresh = !(campMgr.GetOpenedSystemParam(CampType.ShopFreeRefresh, (int)shopInfo.Type) == -1);
            if (shopInfo.IsFreeRefresh != isFreeRefresh)
            {
                shopInfo.IsFreeRefresh = isFreeRefresh;

                if (OnShopRefreshStateChangedEvent != null)
                {
                    OnShopRefreshStateChangedEvent(shopInfo.Type);
                }
            }
        }
    }

    public ShopBaseInfo GetShopBaseInfo(int id)
    {
        ShopBaseInfo shopBaseInfo = null;
        // A missing id returns null and logs only in debug builds. Callers such as CheckItemPrice
        // and CanBuyItem test for null.
        if(!_shopBaseInfo.TryGetValue(id, out shopBaseInfo) && Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find ShopBaseInfo:{0}", id));
        }

        return shopBaseInfo;
    }

    public bool IsExistShopBaseInfo(int id)
    {
        // Same lookup as GetShopBaseInfo but without the debug warning, so it can be used to probe
        // ids.
        return _shopBaseInfo.ContainsKey(id);
    }
}
