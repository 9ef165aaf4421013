/*
 * Validates equipment level-ups and one-key upgrades on the client, sends requests, and applies
 * the server's equipment updates. Checks go through IsEquipmentCanUpgrade or UpOneEquipToBreach,
 * which read breach, rank-up and upgrade-cost configs plus the player's gold, items and level.
 * Nothing changes locally until OnResEquipInfo gets the new list and compares it slot by slot with
 * the old one. _isStrengthenOpen is computed on the initial start and rechecked on each player
 * level change until it becomes true.
 */
using System.Collections.Generic;

/// <summary>
/// 装备强化：武将的装备(服务器发来，ResEquipInfoMessage)升级和进阶。
/// 升一级花铜钱(装备升级表，按当前等级)，装备等级不能超过玩家等级；
/// 装备到了本阶的进阶等级(装备进阶表的 BreachLevel)时，下一次升级是进阶：再花进阶道具，阶级加一。
/// 有特权卡时可以一键升到进阶等级(一件或全部已解锁武将的装备)。玩家等级到了 StrengthenNeedLevel 才开启。
/// </summary>
public class EquipMgr : GameSystem
{
    /// <summary>
    /// Once true it is only reset by logout; level changes no longer recheck it.
    /// </summary>
    private bool _isStrengthenOpen;

    public event Callback<int, Equipment, EquipmentAttributeType> OnEquipInfoChangedEvent; // 武将 id, 变化后的装备, 变化的属性

    public override void Init()
    {
        Singleton<UnityNetWork>.Instance.Protocol.OnResEquipInfoMessage += OnResEquipInfo;
        Singleton<GameManager>.Instance.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
    }

    /// <summary>
    /// Null checks let teardown proceed when the singletons are already gone.
    /// </summary>
    public override void Destroy()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            net.Protocol.OnResEquipInfoMessage -= OnResEquipInfo;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
    }

    public override void OnStart(bool isInit)
    {
        // Only the initial start recomputes the open state; later starts keep it.
        if (isInit)
        {
            _isStrengthenOpen = false;
            UpdateOpenState();
        }
    }

    public override void OnLogout()
    {
        _isStrengthenOpen = false;
    }

    public bool IsStrengthenOpen
    {
        get { return _isStrengthenOpen; }
    }

    /// <summary>一键升级要有特权卡</summary>
    public bool CanOneKeyUpToBreach
    {
        get { return Singleton<GameManager>.Instance.MonthCardMgr.HasMonthCard(MonthCard.MonthCardType.Privilege); }
    }

    private static EquipmentBreachConfig GetBreachConfig(Equipment equip)
    {
        // May return null when the stage has no breach row; callers treat that as no breach.
        return Singleton<ConfigManager>.Instance.EquipBreach.FindConfigById(equip.StageId);
    }

    /// <summary>下一次升级是否是进阶(到了本阶的进阶等级)</summary>
    public static bool IsEquipmentNeedBreach(Equipment equip)
    {
        EquipmentBreachConfig config = GetBreachConfig(equip);
        return config != null && equip.Level >= config.BreachLevel;
    }

    public static bool IsEquipmentUpgradeMeetMoneyCondition(Equipment equip)
    {
        // The cost is looked up by the current level, i.e. the price of going from Level to Level
        // + 1.
        int money = Singleton<ConfigManager>.Instance.EquipUpgrade.GetUpgradeNeededMoney(equip.Level);
        return Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold >= money;
    }

    /// <summary>升到下一级不超过玩家等级</summary>
    public static bool IsEquipmentUpgradeMeetLevelCondition(Equipment equip)
    {
        // For example, with player level 30 an item at 29 may go up, but an item at 30 may not.
        return equip.Level + 1 <= Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel;
    }

    /// <summary>能否升级；isCheckCost 为 false 时不看铜钱和进阶道具够不够</summary>
    public static EquipUpgradeResult IsEquipmentCanUpgrade(Equipment equip, bool isCheckCost)
    {
        bool isBreach = IsEquipmentNeedBreach(equip);
        // Reaching the breach level means the next step needs a following stage config. Without
        // one the item is at its top stage and reports LevelNotPermit, even before costs are
        // checked.
        if (isBreach)
        {
            int nextConfigId = EquipmentRankupConfig.GetConfigId(equip.Info.EquipmentId, equip.Stage + 1);
            if (Singleton<ConfigManager>.Instance.EquipStage.FindConfigById(nextConfigId) == null)
            {
                return EquipUpgradeResult.LevelNotPermit; // 已是最高阶
            }
        }

        if (isCheckCost)
        {
            // Breach items are checked before gold, so a shortage of both reports ItemNotEnough.
            // GetBreachConfig is non-null here because isBreach required it.
            if (isBreach)
            {
                ItemNeed[] items = GetBreachConfig(equip).BreachItem;
                for (int i = 0; i < items.Length; i++)
                {
                    if (ItemUtil.GetItemCount(items[i].id) < items[i].count)
                    {
                        return EquipUpgradeResult.ItemNotEnough;
                    }
                }
            }
            if (!IsEquipmentUpgradeMeetMoneyCondition(equip))
            {
                return EquipUpgradeResult.MoneyNotEnough;
            }
        }

        // The level limit is checked last and also applies to breaches, so with isCheckCost false
        // only the stage and level rules decide.
        if (!IsEquipmentUpgradeMeetLevelCondition(equip))
        {
            return EquipUpgradeResult.LevelNotPermit;
        }
        return EquipUpgradeResult.Success;
    }

    /// <summary>升级(或进阶)：能升级时向服务器请求</summary>
    public EquipUpgradeResult ReqEquipLevelUp(int characterId, Equipment equip)
    {
        // The result is returned immediately; the actual change arrives later through
        // OnResEquipInfo.
        EquipUpgradeResult result = IsEquipmentCanUpgrade(equip, true);
        if (result == EquipUpgradeResult.Success)
        {
            ReqEquipLevelUpMessage msg = new ReqEquipLevelUpMessage();
            msg.CharacterId = characterId;
            msg.EquipmentId = equip.Info.EquipmentId;
            Singleton<UnityNetWork>.Instance.SendMessage(msg);
        }
        return result;
    }

    /// <summary>不进阶能升到的等级：本阶的进阶等级(没有时为满级)，不超过玩家等级</summary>
    private static int GetUpToBreachLevel(Equipment equip)
    {
        EquipmentBreachConfig config = GetBreachConfig(equip);
        // For example, breach level 20 with player level 15 gives 15. Without a breach row the
        // global max player level is the cap, still clamped to player level.
        int level = config != null ? config.BreachLevel : Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).MaxPlayerLevel;
        return System.Math.Min(level, Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel);
    }

    /// <summary>升到 GetUpToBreachLevel 要花的铜钱</summary>
    private static int GetUpToBreachMoney(Equipment equip)
    {
        EquipmentUpgradeConfigs configs = Singleton<ConfigManager>.Instance.EquipUpgrade;
        int money = 0;
        // Sums the per-level cost from the current level up to one below the target. Level 10 to
        // 15 adds the costs for levels 10 through 14; it is 0 when already there.
        for (int level = equip.Level, max = GetUpToBreachLevel(equip); level < max; level++)
        {
            money += configs.GetUpgradeNeededMoney(level);
        }
        return money;
    }

    public bool CanUpToBreach(Equipment equip)
    {
        // False for null and when the target level is not above the current one.
        return equip != null && GetUpToBreachLevel(equip) > equip.Level;
    }

    /// <summary>已解锁武将的全部装备一键升到进阶等级要花的铜钱</summary>
    public int GetAllEquipUpMoney()
    {
        int money = 0;
        foreach (KeyValuePair<int, Equipment> equip in GetEquipsUpToBreach())
        {
            money += GetUpToBreachMoney(equip.Value);
        }
        return money;
    }

    public void UpAllEquipToBreach()
    {
        // Sends one request per equipment in GetEquipsUpToBreach; GetAllEquipUpMoney sums the cost
        // over the same list.
        foreach (KeyValuePair<int, Equipment> equip in GetEquipsUpToBreach())
        {
            ReqUpToBreach(equip.Key, equip.Value);
        }
    }

    // 已解锁武将能一键升级的装备：武将 id, 装备
    private List<KeyValuePair<int, Equipment>> GetEquipsUpToBreach()
    {
        List<KeyValuePair<int, Equipment>> list = new List<KeyValuePair<int, Equipment>>();
        List<Character> characters = Singleton<GameManager>.Instance.MainPlayer.CharacterList;
        for (int i = 0; i < characters.Count; i++)
        {
            List<Equipment> equips = characters[i].EquipmentList;
            for (int j = 0; j < equips.Count; j++)
            {
                // Equipment of locked characters is skipped even if it could be raised.
                if (characters[i].IsUnlocked && CanUpToBreach(equips[j]))
                {
                    list.Add(new KeyValuePair<int, Equipment>(characters[i].CharId, equips[j]));
                }
            }
        }
        return list;
    }

    /// <summary>一键把一件装备升到进阶等级(要有特权卡)</summary>
    public EquipUpgradeResult UpOneEquipToBreach(int characterId, Equipment equip)
    {
        // Checked in order: privilege card, then reachable level, then gold for the whole climb.
        if (!CanOneKeyUpToBreach)
        {
            return EquipUpgradeResult.NoPrivilegeCard;
        }
        if (!CanUpToBreach(equip))
        {
            return EquipUpgradeResult.LevelNotPermit;
        }
        if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold < GetUpToBreachMoney(equip))
        {
            return EquipUpgradeResult.MoneyNotEnough;
        }

        ReqUpToBreach(characterId, equip);
        return EquipUpgradeResult.Success;
    }

    private void ReqUpToBreach(int characterId, Equipment equip)
    {
        ReqEquipUpToBreachMessage msg = new ReqEquipUpToBreachMessage();
        msg.CharacterId = characterId;
        msg.EquipmentId = equip.Info.EquipmentId;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    // 开始游戏前发来每个武将的装备，之后发来变了的武将的装备
    private void OnResEquipInfo(Message message)
    {
        ResEquipInfoMessage msg = (ResEquipInfoMessage)message;
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        Character character = mainPlayer.FindCharacterById(msg.CharacterId);
        if (character == null)
        {
            return;
        }

        // The old equipment is copied before the update, so it can be compared with the new list
        // afterwards.
        List<Equipment> oldEquips = new List<Equipment>(character.EquipmentList);
        // Reason 0 marks the first delivery, when the character had no equipment yet; later
        // deliveries count as upgrades.
        int reason = oldEquips.Count == 0 ? 0 : (int)AttributionChangeReason.ATTRIBUTION_CHANGE_REASON_ORIGIN_UPGRADE;
        mainPlayer.UpdateCharacterEquips(character, msg.GetEquips(), reason);

        List<Equipment> equips = character.EquipmentList;
        // Slots are paired by index up to the shorter list, and a slot whose equipment id changed
        // is skipped. A stage change is reported as Breach in preference to a level change.
        for (int i = 0; i < equips.Count && i < oldEquips.Count; i++)
        {
            Equipment equip = equips[i];
            Equipment old = oldEquips[i];
            if (OnEquipInfoChangedEvent == null || equip.Info.EquipmentId != old.Info.EquipmentId)
            {
                continue;
            }
            if (equip.Stage != old.Stage)
            {
                OnEquipInfoChangedEvent(character.CharId, equip, EquipmentAttributeType.Breach);
            }
            else if (equip.Level != old.Level)
            {
                OnEquipInfoChangedEvent(character.CharId, equip, EquipmentAttributeType.Level);
            }
        }
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        // Only level changes matter, and only while strengthening is still closed.
        if (_isStrengthenOpen || type != PlayerAttributeType.Level)
        {
            return;
        }

        UpdateOpenState();
    }

    private void UpdateOpenState()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        int needLevel = Singleton<ConfigManager>.Instance.CharacterSetting.GetConfigById(1).StrengthenNeedLevel;
        _isStrengthenOpen = gameMgr.MainPlayer.PlayerInfo.PlayerLevel >= needLevel;
        if (_isStrengthenOpen)
        {
            // The unlock state is pushed only when the system opens; this method never closes it.
            gameMgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Equip, true);
        }
    }
}
