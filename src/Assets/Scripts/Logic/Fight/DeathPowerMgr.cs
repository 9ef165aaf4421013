/*
 * Keeps the player's current tier and spare stars exactly as the server last reported them, and
 * derives the rest from the tier config list. The upgrade requests only send a message. State
 * changes arrive later through OnResDeathPowerInfo, which overwrites the tier and stars, marks the
 * system unlocked, and, for a fast upgrade, records the cost and the gained attributes. It then
 * raises the upgrade-type event before the general change event. Attribute sums add up each tier's
 * buff over an id range, so they depend on tier ids rising in step with progression.
 */
using System.Collections.Generic;

/// <summary>
/// 杀戮之力：用剧情关卡得到的星逐阶升阶(杀戮之力表，每阶消耗 ConsumptionInPower 颗星，给出其 BuffId 的系统buff属性)。
/// 当前阶和可用的星由服务器发来(ResDeathPowerInfoMessage，收到即开启系统)；升阶(RequstUpgradeDeathPower)一次升一阶，
/// 有特权卡时可以快速升阶(ReqFastUpgradeDeathPower)：星够几阶升几阶，结果给出消耗的星(CurCostStar)和增加的属性(CurUpAttributes)。
/// </summary>
public class DeathPowerMgr : GameSystem
{
    public event Callback OnUpgradeDeathPowerEvent;
    public event Callback FastUpgradeDeathPowerEvent;
    public event Callback OnDeathPowerChangedEvent;

    private const int UPGRADE_TYPE_NORMAL = 1;
    private const int UPGRADE_TYPE_FAST = 2;

    private int _curDeathPowerId;
    private int _star;
    private int _curCostStar;
    private CharacterAttributesMin _curUpAttributes = new CharacterAttributesMin();

    /// <summary>当前阶(杀戮之力表 id)，未升阶时为 0</summary>
    public int CurDeathPowerId
    {
        get { return _curDeathPowerId; }
    }

    /// <summary>下一阶，已到最高阶时为 0</summary>
    public int NextDeathPowerId
    {
        get
        {
            // Picks the smallest config id above the current one, whatever the list order. For
            // example, ids 3, 1, 2 with current tier 1 give 2. A result of 0 means no higher tier
            // exists.
            int nextId = 0;
            List<DeathPowerConfig> configList = Singleton<ConfigManager>.Instance.DeathPowerConfig.ConfigList;
            for (int i = 0; i < configList.Count; i++)
            {
                int id = configList[i].Id;
                if (id > _curDeathPowerId && (nextId == 0 || id < nextId))
                {
                    nextId = id;
                }
            }
            return nextId;
        }
    }

    /// <summary>可用来升阶的星</summary>
    public int Star
    {
        get { return _star; }
    }

    /// <summary>有下一阶且星够它的消耗</summary>
    public bool CanUpgradeDeathPower
    {
        get
        {
            DeathPowerConfig next = Singleton<ConfigManager>.Instance.DeathPowerConfig.FindConfigById(NextDeathPowerId);
            // The null check keeps this false when no config is found for the next id.
            return next != null && _star >= next.ConsumptionInPower;
        }
    }

    /// <summary>快速升阶要有特权卡</summary>
    public bool CanFastUpgrade
    {
        get { return Singleton<GameManager>.Instance.MonthCardMgr.HasMonthCard(MonthCard.MonthCardType.Privilege); }
    }

    /// <summary>最近一次快速升阶消耗的星</summary>
    public int CurCostStar
    {
        get { return _curCostStar; }
    }

    /// <summary>最近一次快速升阶增加的属性</summary>
    public CharacterAttributesMin CurUpAttributes
    {
        get { return _curUpAttributes; }
    }

    /// <summary>已升的各阶的属性之和</summary>
    public CharacterAttributesMin TotalAttributes
    {
        // Sums the range (0, current], so tier 0 gives an empty set; a new object is built on
        // every get.
        get { return GetAttributes(0, _curDeathPowerId); }
    }

    public override void Init()
    {
        Singleton<UnityNetWork>.Instance.Protocol.OnResDeathPowerInfoMessage += OnResDeathPowerInfo;
    }

    public override void Destroy()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            net.Protocol.OnResDeathPowerInfoMessage -= OnResDeathPowerInfo;
        }
    }

    public override void OnLogout()
    {
        _curDeathPowerId = 0;
        _star = 0;
        _curCostStar = 0;
        // Cleared in place, so a caller holding the object from CurUpAttributes sees it emptied; a
        // fast upgrade instead swaps in a new object.
        _curUpAttributes.Clear();
    }

    public void RequstUpgradeDeathPower()
    {
        ReqUpgradeDeathPowerMessage req = new ReqUpgradeDeathPowerMessage();
        // The request marks fast as 1. The reply's UpgradeType uses its own values,
        // UPGRADE_TYPE_NORMAL = 1 and UPGRADE_TYPE_FAST = 2.
        req.IsFast = 0;
        Singleton<UnityNetWork>.Instance.SendMessage(req);
    }

    public void ReqFastUpgradeDeathPower()
    {
        ReqUpgradeDeathPowerMessage req = new ReqUpgradeDeathPowerMessage();
        req.IsFast = 1;
        Singleton<UnityNetWork>.Instance.SendMessage(req);
    }

    // (fromId, toId] 各阶的属性之和
    private static CharacterAttributesMin GetAttributes(int fromId, int toId)
    {
        CharacterAttributesMin attributes = new CharacterAttributesMin();
        GlobalBuffManager buffMgr = Singleton<GameManager>.Instance.BuffMgr;
        List<DeathPowerConfig> configList = Singleton<ConfigManager>.Instance.DeathPowerConfig.ConfigList;
        for (int i = 0; i < configList.Count; i++)
        {
            DeathPowerConfig config = configList[i];
            // The interval is open at fromId and closed at toId. For example, from 2 to 4 adds the
            // buffs of tiers 3 and 4 only.
            if (config.Id > fromId && config.Id <= toId)
            {
                // Each tier's buff is read at level 1 with 0f as the third argument.
                attributes.Add(buffMgr.GetBuffAttributes(config.BuffId, 1, 0f));
            }
        }
        return attributes;
    }

    private void OnResDeathPowerInfo(Message message)
    {
        ResDeathPowerInfoMessage msg = (ResDeathPowerInfoMessage)message;
        _curDeathPowerId = msg.DeathPowerId;
        _star = msg.Star;
        Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.DeathPower, true); // 服务器发来杀戮之力即开启
        // For a fast upgrade the gained attributes cover the range (PreDeathPowerId,
        // DeathPowerId]. For example, pre 2 and new 5 sum tiers 3, 4 and 5. Any other UpgradeType
        // value raises only the change event below.
        if (msg.UpgradeType == UPGRADE_TYPE_FAST)
        {
            _curCostStar = msg.CostStar;
            _curUpAttributes = GetAttributes(msg.PreDeathPowerId, msg.DeathPowerId);
            if (FastUpgradeDeathPowerEvent != null)
            {
                FastUpgradeDeathPowerEvent();
            }
        }
        else if (msg.UpgradeType == UPGRADE_TYPE_NORMAL && OnUpgradeDeathPowerEvent != null)
        {
            OnUpgradeDeathPowerEvent();
        }
        // Runs on every reply after the type-specific event, and the new tier and stars are
        // already stored by then.
        if (OnDeathPowerChangedEvent != null)
        {
            OnDeathPowerChangedEvent();
        }
    }
}
