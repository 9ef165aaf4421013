/*
 * Holds the VIP data the server sends: the recharge threshold for each level, the levels whose
 * gift has been claimed, and the privilege rows for each level. It answers queries against the
 * main player's current VIP level. Privilege lookups are computed on demand into a cache keyed by
 * id. That cache is cleared whenever new VIP info arrives or the player's VipLevel attribute
 * changes, and OnVipPrivilegeChangeEvent then tells listeners to query again. Init subscribes to
 * the protocol and player events, Destroy unsubscribes, and OnLogout drops all server data.
 */
using System.Collections.Generic;

/// <summary>
/// VIP 特权：按特权 id 给出玩家当前的特权(PrivilegeInfo)，特权变化时发出 OnVipPrivilegeChangeEvent。
/// 特权只来自服务器：开始游戏前发来各 VIP 等级的特权(VipPrivilegeInfo，从那个等级起的值)，当前等级的特权取不超过它的最高等级的值。登出时清空。
/// 玩家的 VIP 等级变化时发出 OnVipBaseInfoChangeEvent(VipAttributeType.Level)。
/// </summary>
public class VipMgr : GameSystem
{
    /// <summary>
    /// Marked as flags so handlers test bits; VipWelfareMgr reacts only when the Level bit is set
    /// and ignores a change that carries only ChargeSoul.
    /// </summary>
    [System.Flags]
    public enum VipAttributeType
    {
        Level = 1,
        ChargeSoul = 2,
    }

    /// <summary>
    /// Cache filled by GetVipInfo with one entry per queried id; an entry is valid only for the VIP
    /// level and privilege rows in effect when it was built.
    /// </summary>
    private Dictionary<PrivilegeID, PrivilegeInfo> _privilegeDic = new Dictionary<PrivilegeID, PrivilegeInfo>();

    /// <summary>
    /// Built with value 0 through the one-argument constructor, so it carries no unlock level taken
    /// from the privilege rows.
    /// </summary>
    private PrivilegeInfo _invalidPrivilegeInfo = new PrivilegeInfo(0);

    public event Callback OnVipPrivilegeChangeEvent;
    public event Callback<VipAttributeType> OnVipBaseInfoChangeEvent;
    public event Callback OnVipGiftsRefreshEvent;
    public event Callback<int> OnReceiveVipGiftEvent; // 领取了礼包的 VIP 等级

    private List<int> _levelCharges = new List<int>(); // 达到各 VIP 等级(下标)所需的累计充值魂石，服务器下发
    /// <summary>
    /// VIP levels whose one-time gift has been claimed; OnResReceiveVipGift adds to it without
    /// creating duplicates.
    /// </summary>
    private List<int> _gotGifts = new List<int>();
    private List<VipPrivilegeInfo> _privileges = new List<VipPrivilegeInfo>(); // 各 VIP 等级的特权，服务器下发

    /// <summary>当前 VIP 等级(主角玩家信息里的 VipLevel)</summary>
    public int CurVipLv
    {
        // Read from the main player on every access and never stored here.
        get { return Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.VipLevel; }
    }

    /// <summary>没有对应特权时用的特权信息(不开启)</summary>
    public PrivilegeInfo InvalidPrivilegeInfo
    {
        get { return _invalidPrivilegeInfo; }
    }

    /// <summary>最高 VIP 等级(VIP 表的最大等级)</summary>
    public int VipMaxLv
    {
        get
        {
            // Scans the whole VIP level table on each call and returns the largest config Id, not
            // the number of rows; an empty table yields 0.
            int maxLv = 0;
            foreach (VipLevelConfig config in ConfigManager.Instance.VipLevelConfig.ConfigList)
            {
                maxLv = System.Math.Max(maxLv, config.Id);
            }
            return maxLv;
        }
    }

    public override void Init()
    {
        Singleton<GameManager>.Instance.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResVipInfoMessage += OnResVipInfo;
        protocol.OnResReceiveVipGiftMessage += OnResReceiveVipGift;
    }

    private void OnResVipInfo(Message msg)
    {
        ResVipInfoMessage message = msg as ResVipInfoMessage;
        // Each list is replaced as a whole rather than merged into what the client already held.
        _levelCharges = message.GetLevelCharges();
        _gotGifts = message.GetGotGifts();
        _privileges = message.GetPrivileges();
        if (OnVipGiftsRefreshEvent != null)
        {
            OnVipGiftsRefreshEvent();
        }
        UpdatePrivileges();
    }

    // 特权随 VIP 等级重新取值
    private void UpdatePrivileges()
    {
        // Clearing makes the next GetVipInfo call for each id recompute from _privileges and
        // CurVipLv; the event fires afterwards, so listeners that query again get the new values.
        _privilegeDic.Clear();
        if (OnVipPrivilegeChangeEvent != null)
        {
            OnVipPrivilegeChangeEvent();
        }
    }

    private void OnResReceiveVipGift(Message msg)
    {
        ResReceiveVipGiftMessage message = msg as ResReceiveVipGiftMessage;
        // A repeated confirmation for the same level leaves the list unchanged, but the event
        // below still fires.
        if (!_gotGifts.Contains(message.VipLv))
        {
            _gotGifts.Add(message.VipLv);
        }
        if (OnReceiveVipGiftEvent != null)
        {
            OnReceiveVipGiftEvent(message.VipLv);
        }
    }

    /// <summary>达到当前 VIP 等级后又充值的魂石</summary>
    public int GetVipChargeSoulBalance()
    {
        // Example: with thresholds [0, 100, 500], a total Charge of 300 and VIP 1, the result is
        // 300 - 100 = 200. A level past the threshold list uses 0 as its threshold, so the whole
        // Charge is returned.
        return Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Charge - GetLevelCharge(CurVipLv);
    }

    /// <summary>从 fromLv 升到 toLv 要充值的魂石</summary>
    public int GetRequiredChargeSoulToUpgrade(int fromLv, int toLv)
    {
        // With thresholds [0, 100, 500], going from level 1 to level 2 needs 500 - 100 = 400.
        // Levels past the list count as 0 here too.
        return GetLevelCharge(toLv) - GetLevelCharge(fromLv);
    }

    private int GetLevelCharge(int vipLv)
    {
        // A missing threshold reads as 0, which is the case for every level before the first VIP
        // info arrives and after logout; vipLv is expected to be non-negative.
        return vipLv < _levelCharges.Count ? _levelCharges[vipLv] : 0;
    }

    public bool CheckVipHasGift(int vipLv)
    {
        VipLevelConfig config = ConfigManager.Instance.VipLevelConfig.GetConfigById(vipLv);
        // A level counts as having a gift only when its config exists and lists at least one
        // GiftItem; whether the gift was claimed is not checked here.
        return config != null && config.GiftItem.Length > 0;
    }

    public bool CheckVipGiftGetted(int vipLv)
    {
        return _gotGifts.Contains(vipLv);
    }

    /// <summary>领取 VIP 等级的礼包</summary>
    public void ReqReceiveVipGift(int vipLv)
    {
        ReqReceiveVipGiftMessage message = new ReqReceiveVipGiftMessage();
        message.VipLv = vipLv;
        // Only sends the request; _gotGifts changes when the server's confirmation reaches
        // OnResReceiveVipGift.
        Singleton<UnityNetWork>.Instance.SendMessage(message, false);
    }

    public override void Destroy()
    {
        // The singletons may already be gone at shutdown, so each one is checked before
        // unsubscribing.
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            network.Protocol.OnResVipInfoMessage -= OnResVipInfo;
            network.Protocol.OnResReceiveVipGiftMessage -= OnResReceiveVipGift;
        }
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        if (type == PlayerAttributeType.VipLevel)
        {
            // The cache is cleared before the Level event fires, so handlers that read privileges
            // get values for the new level.
            UpdatePrivileges();
            if (OnVipBaseInfoChangeEvent != null)
            {
                OnVipBaseInfoChangeEvent(VipAttributeType.Level);
            }
        }
        else if (type == PlayerAttributeType.ChargeSoul && OnVipBaseInfoChangeEvent != null)
        {
            OnVipBaseInfoChangeEvent(VipAttributeType.ChargeSoul);
        }
    }

    public override void OnStart(bool isInit)
    {
        // The VIP system is unlocked only on the first start (isInit), with no level requirement.
        if (isInit)
        {
            // VIP 面板对所有玩家开放
            Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Vip, true);
        }
    }

    public override void OnLogout()
    {
        // The lists are swapped for new empty ones. Until the next VIP info arrives, thresholds
        // read as 0, no gift counts as claimed and every privilege resolves to value 0.
        _privilegeDic.Clear();
        _levelCharges = new List<int>();
        _gotGifts = new List<int>();
        _privileges = new List<VipPrivilegeInfo>();
    }

    public PrivilegeInfo GetVipInfo(PrivilegeID id)
    {
        PrivilegeInfo info = null;
        // On a cache miss, every row for this id is scanned once and the result is stored; later
        // calls return the same instance until the cache is cleared.
        if (!_privilegeDic.TryGetValue(id, out info))
        {
            int value = 0;
            int valueLv = -1;
            int needLv = 0; // 开启这项特权的最低 VIP 等级
            foreach (VipPrivilegeInfo row in _privileges)
            {
                if (row.PrivilegeId != (int)id)
                {
                    continue;
                }
                // Keeps the row with the highest VipLv that is not above the current level.
                // Example: rows lv0=0, lv2=5 and lv4=8 with CurVipLv 3 give value 5; at VIP 1 the
                // value is 0.
                if (row.VipLv <= CurVipLv && row.VipLv > valueLv)
                {
                    value = row.Value;
                    valueLv = row.VipLv;
                }
                // Tracks the lowest level whose value is positive, which is 2 in the example
                // above; if no row is positive, needLv stays 0.
                if (row.Value > 0 && (needLv == 0 || row.VipLv < needLv))
                {
                    needLv = row.VipLv;
                }
            }
            info = new PrivilegeInfo(value, needLv);
            // Add cannot meet a duplicate key here, because this branch runs only after
            // TryGetValue missed.
            _privilegeDic.Add(id, info);
        }
        return info;
    }
}
