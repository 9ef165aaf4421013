/*
 * Shows the current character's weapon upgrade state and sends upgrade requests. It reads level,
 * stage, growth ratio, gold cost and breach materials from config and the equipment manager, then
 * fills labels, item icons and buttons. Awake wires the buttons and subscribes to equipment,
 * character-selection and player-attribute events, and OnDestroy undoes those subscriptions.
 * Opening the panel picks the character and rebuilds it; later equipment, selection or gold
 * changes refresh it only while it is open. The upgrade, one-key and all-up buttons go through the
 * equipment manager, and the last two first require the free privilege card to have been used.
 */
using System;
using System.Text;
using DG.Tweening;
using UnityEngine;

public class EquipUpgradePanel : MonoBehaviour
{
    public UILabel labUpgradeEquipName;
    public UILabel labNowLevel;
    public UILabel labNextLevel;
    public UILabel labMaxLevelNotice;
    public EquipUpgradeAttribute[] equipAttrArr;
    public UILabel labGrowth;
    public UILabel labUpgradeCost;
    public UILabel labBreachCost;
    public UILabel labelNeedLevel;

    /// <summary>
    /// 升级所需材料
    /// </summary>
    public Transform upgradeNeedPanel;
    /// <summary>
    /// 进阶所需材料
    /// </summary>
    public Transform breachNeedPanel;
    /// <summary>
    /// 突破技能开启的进阶阶段
    /// </summary>
    public UILabel labBreakDesc;
    /// <summary>
    /// Slots are filled in order from the breach config's item list, so there must be at least as
    /// many slots as breach items.
    /// </summary>
    public ItemIconInfo[] breachNeedItems; // 进阶所需的道具
    public Transform breachNeedMoney;

    public UIButton btnUpgrade;
    public UIButton oneKeyUpBtn;

    public UILabel labBtnText;
    public SkillLockState soulAbilitySkill;
    public UILabel noSoulAbilitySkill;

    //特效委托
    public EventDelegate upgradeEffectEvent = null;
    /// <summary>
    /// upgradeEffectEvent runs after every level or breach change; breakEffectEvent runs only after
    /// a breach.
    /// </summary>
    public EventDelegate breakEffectEvent = null;

    public UIButton allUpArrowBtn;
    public UIButton allUpBtn;

    /// <summary>
    /// Set by UpdateUpgradePanel and read by the button and gold handlers.
    /// </summary>
    private Equipment _curEquipment;
    private EquipmentRankupConfig _curEquipConfig;
    private int _curCharacterId;
    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Holds the label's original bottom gradient so the enabled look can be restored after it has
    /// been set to the disabled color.
    /// </summary>
    private Color nextLevelStartBottomColor;

    void Awake()
    {
        // If any checked binding is missing, Awake returns before subscribing anything, so the
        // panel never reacts to events or clicks.
        if (labUpgradeEquipName == null ||
            labNowLevel == null || 
            labNextLevel == null || 
            labMaxLevelNotice == null || 
            labGrowth == null ||
            labUpgradeCost == null ||
            labBreachCost == null ||
            upgradeNeedPanel == null ||
            breachNeedPanel == null ||
            labBreakDesc == null ||
            btnUpgrade == null ||
            labBtnText == null ||
            soulAbilitySkill == null ||
            noSoulAbilitySkill == null ||
            breachNeedMoney == null ||
            allUpArrowBtn == null ||
            allUpBtn == null ||
            labelNeedLevel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("EuipUpgradePanel bind error");
            }
            return;
        }

        // Captured before any refresh overwrites gradientBottom.
        nextLevelStartBottomColor = labNextLevel.gradientBottom;
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        EventDelegate.Add(btnUpgrade.onClick, OnUpgrade);
        EventDelegate.Add(allUpArrowBtn.onClick, OnShowAllUpBtn);
        EventDelegate.Add(allUpBtn.onClick, OnAllUpBtn);
        EventDelegate.Add(oneKeyUpBtn.onClick, OnOneKeyBtn);
        GameManager gameMgr = GameManager.Instance;
        gameMgr.Equipment.OnEquipInfoChangedEvent += OnEquipmentInfoChanged;
        gameMgr.SelectCharacterMgr.SelectCharacterChangedEvent += OnCharacterSelected;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.Equipment.OnEquipInfoChangedEvent -= OnEquipmentInfoChanged;
            gameMgr.SelectCharacterMgr.SelectCharacterChangedEvent -= OnCharacterSelected;
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
    }

    private void OnPanelStartOpen(object param)
    {
        // -1 marks "no character given": a null param, or one that converts to -1, falls back to
        // the fighting character.
        int characterId = -1;
        if (param != null)
        {
            characterId = Convert.ToInt32(param);
        }
        if (characterId == -1)
        {
            characterId = GameManager.Instance.Mission.FightingCharacter;
        }
        _curCharacterId = characterId;
        // UpdateUpgradePanel must run first because it sets _curEquipment, which UpOneKeyEquipUp
        // reads.
        UpdateUpgradePanel();
        ShowAllUpArrow();
        UpOneKeyEquipUp();
    }


    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        // Refreshes only while the panel is open, and only for gold changes.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        if (type != PlayerAttributeType.Gold)
        {
            return ;
        }

        EquipInfo equipInfo = _curEquipment.Info;
        int level = equipInfo.Level;
        // Recomputes the cost for the current level and compares it with gold, e.g. a cost of 500
        // with 400 gold gives the locked color; both cost labels share color and text.
        int upgradeMoney = ConfigManager.Instance.EquipUpgrade.GetUpgradeNeededMoney(level);
        bool isUpgradeMeetMoneyCondition = GameManager.Instance.MainPlayer.PlayerInfo.Gold >= upgradeMoney;

        labUpgradeCost.color = labBreachCost.color = isUpgradeMeetMoneyCondition ? Global.UNLOCKED_COLOR : Global.LOCKED_COLOR;
        labUpgradeCost.text = labBreachCost.text = string.Format(LanUtil.GetLanStr(2412), upgradeMoney);
    }

    public void UpdateUpgradePanel(bool isBreach = false)
    {
        GameManager gameMgr = GameManager.Instance;
        MainPlayer mainPlayer = gameMgr.MainPlayer;
        Character character = mainPlayer.GetCharacterById(_curCharacterId);
        ConfigManager configMgr = ConfigManager.Instance;

        // Always the Weapon slot, index 0 of EquipSlot.
        _curEquipment = character.EquipmentList[(int)EquipSlot.Weapon];
        // If the equipment or its stage config is missing, the method returns and the panel keeps
        // its previous contents.
        _curEquipConfig = configMgr.EquipStage.GetConfigById(_curEquipment.StageId);
        if (_curEquipment == null || _curEquipConfig == null)
        {
            return;
        }
        EquipInfo equipInfo = _curEquipment.Info;
        int level = equipInfo.Level;

        // 基础信息
        labUpgradeEquipName.text = LanUtil.GetLanStr(_curEquipConfig.Name);
        labUpgradeEquipName.color = ColorConfig.Instance.GetStageColor(equipInfo.Stage);
        labNowLevel.text = string.Format(LanUtil.GetLanStr(2419), level);

        AttributeTypeValue[] attributeValues;
        CharacterAttributes.GetAttributeTypeValues(_curEquipConfig.Attributes, out attributeValues);

        // 属性列表
        int maxLevel = configMgr.GlobalSetting.GetConfigById(1).MaxPlayerLevel;
        bool isMaxLevel = _curEquipment.Level >= maxLevel;
        // Fills rows up to the shorter of the row array and the attribute values; extra rows keep
        // their old content.
        for (int i = 0, length = equipAttrArr.Length; i < length; ++i)
        {
            if (i >= attributeValues.Length)
            {
                break;
            }
            var equipAttr = equipAttrArr[i];
            equipAttr.UpdateAttribute(_curEquipConfig, attributeValues[i], _curEquipment, isMaxLevel);
        }

        // 升级所需
        int upgradeMoney = configMgr.EquipUpgrade.GetUpgradeNeededMoney(level);
        labNextLevel.gameObject.SetActive(!isMaxLevel);
        labMaxLevelNotice.gameObject.SetActive(isMaxLevel);

        bool isUpgradeMeetMoneyCondition = EquipMgr.IsEquipmentUpgradeMeetMoneyCondition(_curEquipment);
        labUpgradeCost.color = labBreachCost.color = isUpgradeMeetMoneyCondition ? Global.UNLOCKED_COLOR : Global.LOCKED_COLOR;
        labUpgradeCost.text = labBreachCost.text = string.Format(LanUtil.GetLanStr(2412), upgradeMoney);

        bool isUpgradeMeetLevelCondition = EquipMgr.IsEquipmentUpgradeMeetLevelCondition(_curEquipment);
        // When the level condition fails, both gradient ends take the disabled color.
        labNextLevel.gradientBottom = isUpgradeMeetLevelCondition ? nextLevelStartBottomColor : ColorConfig.Instance.GetDisabledColor();
        labNextLevel.gradientTop = isUpgradeMeetLevelCondition ? ColorConfig.Instance.GetEnabledColor() : ColorConfig.Instance.GetDisabledColor();
        // A shared builder, so it is cleared before each use.
        StringBuilder stringBuilder = Global.defaultStringBuilder;
        EquipmentBreachConfig breachConfig = configMgr.EquipBreach.FindConfigById(_curEquipment.StageId);

        float currentGrowth = Equipment.GetGrowthRatio(_curEquipment.Stage, _curEquipment.GrowthLevel);
        if (EquipMgr.IsEquipmentNeedBreach(_curEquipment))
        {
            // 升阶
            // 物品消耗

            labBtnText.text = LanUtil.GetLanStr(2402);
            // The next stage's config id is built from the equipment id and stage + 1; if it has
            // no config, only the current growth is shown.
            int nextConfigId = EquipmentRankupConfig.GetConfigId(equipInfo.EquipmentId, equipInfo.Stage + 1);
            EquipmentRankupConfig nextConfigInfo = configMgr.EquipStage.FindConfigById(nextConfigId);
            stringBuilder.Clear();
            if (nextConfigInfo != null)
            {
                // Shows the increase rather than the total: a ratio of 1.2 now and 1.5 at the next
                // stage shows 1.2 and 0.3.
                float nextGrowth = Equipment.GetGrowthRatio(_curEquipment.Stage + 1, _curEquipment.GrowthLevel) - currentGrowth;
                labGrowth.text = stringBuilder.AppendFormat(LanUtil.GetLanStr(2440), currentGrowth, nextGrowth).ToString();
            }
            else
            {
                labGrowth.text = stringBuilder.AppendFormat(LanUtil.GetLanStr(2441), currentGrowth).ToString();
            }

            int _length, i;
            // 进阶道具消耗
            for (i = 0, _length = breachConfig.BreachItem.Length; i < _length; ++i)
            {
                var item = breachNeedItems[i];
                ItemNeed need = breachConfig.BreachItem[i];
                item.Type = ItemIconType.HasNum;
                item.TipsType = ItemTipsType.DetailTips;
                item.SetItemEx(need.id, need.count);
                item.gameObject.SetActive(true);
            }

            // 隐藏多余的材料格
            for (_length = breachNeedItems.Length; i < _length; ++i)
            {
                var item = breachNeedItems[i];
                item.gameObject.SetActive(false);
            }

            labBreakDesc.text = string.Format(LanUtil.GetLanStr(2401), breachConfig.BreachLevel);
            upgradeNeedPanel.gameObject.SetActive(false);
            breachNeedPanel.gameObject.SetActive(true);
            // The gold row shows only when the cost is above zero.
            breachNeedMoney.gameObject.SetActive(upgradeMoney > 0);

            stringBuilder.Clear();
            labNextLevel.text = stringBuilder.AppendFormat(LanUtil.GetLanStr(2445), level + 1).ToString();
        }
        else
        {
            // 升级
            // 物品消耗
            stringBuilder.Clear();
            labGrowth.text = stringBuilder.AppendFormat(LanUtil.GetLanStr(2441), currentGrowth).ToString();
            labBtnText.text = LanUtil.GetLanStr(2403);
            // At max level the cost panel hides; otherwise it shows only when there is a gold
            // cost.
            if (isMaxLevel)
            {
                upgradeNeedPanel.gameObject.SetActive(false);
            }
            else
            {
                upgradeNeedPanel.gameObject.SetActive(upgradeMoney > 0);
            }
            breachNeedPanel.gameObject.SetActive(false);

            stringBuilder.Clear();
            labNextLevel.text = stringBuilder.AppendFormat(LanUtil.GetLanStr(2444), level + 1).ToString();
        }

        // Enabled only when strengthening is open and the manager's upgrade check, with false as
        // its second argument, returns Success.
        btnUpgrade.isEnabled = gameMgr.Equipment.IsStrengthenOpen  &&
            EquipMgr.IsEquipmentCanUpgrade(_curEquipment, false) == EquipUpgradeResult.Success;

        //需要等级
        {
            // The required level is the next equipment level. For example, level 29 needs 30: a
            // player at level 30 gets text 129528 and a player at 29 gets 129527.
            int needLevel = level + 1;
            int mainPlayerLevel = mainPlayer.PlayerInfo.PlayerLevel;
            labelNeedLevel.text = mainPlayerLevel >= needLevel ?
                string.Format(LanUtil.GetLanStr(129528), needLevel) : string.Format(LanUtil.GetLanStr(129527), needLevel);
        }

        // The soul ability preview shows only when a breach config exists and the equipment is
        // below max level; isBreach is passed through to it.
        if (breachConfig != null && !isMaxLevel)
        {
            noSoulAbilitySkill.gameObject.SetActive(false);
            soulAbilitySkill.gameObject.SetActive(true);
            soulAbilitySkill.UpdateInfo(breachConfig, _curEquipment.Level, isBreach);
            labelNeedLevel.gameObject.SetActive(true);
        }
        else
        {
            noSoulAbilitySkill.gameObject.SetActive(true);
            soulAbilitySkill.gameObject.SetActive(false);
            labelNeedLevel.gameObject.SetActive(false);
        }
    }

    private void OnUpgrade()
    {
        GameManager gameMgr = GameManager.Instance;
        // Only item, money and level failures raise an alert; other failure results are silent.
        EquipUpgradeResult result = gameMgr.Equipment.ReqEquipLevelUp(_curCharacterId, _curEquipment);
        if (result != EquipUpgradeResult.Success)
        {
            AlertMgr alert = Singleton<AlertMgr>.Instance;
            switch (result)
            {
                case EquipUpgradeResult.ItemNotEnough:
                    alert.OpenSimpleTips(LanUtil.GetLanStr(2413));
                    break;
                case EquipUpgradeResult.MoneyNotEnough:
                    alert.NoticeExchangeGold();
                    break;
                case EquipUpgradeResult.LevelNotPermit:
                    alert.OpenSimpleTips(LanUtil.GetLanStr(2414));
                    break;
                default:
                    break;
            }
        }
    }

    private void OnShowAllUpBtn()
    {
        // The arrow and the all-up button swap visibility; ShowAllUpArrow restores the arrow.
        allUpBtn.gameObject.SetActive(true);
        allUpArrowBtn.gameObject.SetActive(false);
    }

    public void ShowAllUpArrow()
    {
        allUpBtn.gameObject.SetActive(false);
        allUpArrowBtn.gameObject.SetActive(true);
    }

    private void UpOneKeyEquipUp()
    {
        // Enabled when the manager reports the current equipment can be raised to its next breach.
        oneKeyUpBtn.isEnabled =  GameManager.Instance.Equipment.CanUpToBreach(_curEquipment);
    }


    private void OnAllUpBtn()
    {
        GameManager gameMgr = GameManager.Instance;
        EquipMgr equipMgr = gameMgr.Equipment;
        bool isCanOneKeyEquipBtn = equipMgr.CanOneKeyUpToBreach;
        var monthCardMgr = gameMgr.MonthCardMgr;
        // Until the free privilege card has been used, a click only shows a tip and requests the
        // card; no upgrade is attempted.
        if (!monthCardMgr.IsUsedFreePrivilegeCard)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(129394));
            monthCardMgr.ReqGetFreePrivilegeCard();
        }
        else
        {
            if (!isCanOneKeyEquipBtn)
            {
                Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(129377), OnOpenRecharge);
            }
            else
            {
                // A total of 0 means nothing to upgrade; a total above gold shows the shortfall
                // tip with the amount; otherwise the player confirms the amount first.
                int allMoney = equipMgr.GetAllEquipUpMoney();
                if (allMoney == 0)
                {
                    Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(129389));
                }
                else if (allMoney > gameMgr.MainPlayer.PlayerInfo.Gold)
                {
                    Singleton<AlertMgr>.Instance.OpenSimpleTips(string.Format(LanUtil.GetLanStr(129386), allMoney));
                }
                else
                {
                    Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(129390), allMoney), OnConfirmUpAllEquip);
                }
            }
        }

    }

    private void OnConfirmUpAllEquip(bool yesOrNo)
    {
        // The all-equipment request is sent only on a yes answer.
        if (yesOrNo)
        {
            GameManager.Instance.Equipment.UpAllEquipToBreach();
        }
    }

    private void OnOpenRecharge(bool yesOrNo)
    {
        if (!yesOrNo)
        {
            return;
        }

        // Opens the recharge flow for the privilege month card's commodity.
        int commodityId = GameManager.Instance.MonthCardMgr.GetMonthCard(MonthCard.MonthCardType.Privilege).CommodityId;
        AlertMgr.Instance.OpenRechargeSoul(commodityId, false);
    }


    private void OnOneKeyBtn()
    {
        GameManager gameMgr = GameManager.Instance;
        var monthCardMgr = gameMgr.MonthCardMgr;
        if (!monthCardMgr.IsUsedFreePrivilegeCard)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(129394));
            monthCardMgr.ReqGetFreePrivilegeCard();
        }
        else
        {
            // Money shortage opens gold exchange and a missing privilege card offers recharge;
            // other results show nothing here.
            EquipUpgradeResult result = GameManager.Instance.Equipment.UpOneEquipToBreach(_curCharacterId, _curEquipment);
            if (result == EquipUpgradeResult.MoneyNotEnough)
            {
                AlertMgr.Instance.NoticeExchangeGold();
            }
            else if (result == EquipUpgradeResult.NoPrivilegeCard)
            {
                Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(129377), OnOpenRecharge);
            }
        }
    }

    private void OnEquipmentInfoChanged(int characterId, Equipment equip, EquipmentAttributeType type)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        // Only level and breach changes rebuild the panel; the breach flag is forwarded so the
        // skill preview can reflect it.
        if (type == EquipmentAttributeType.Level || type == EquipmentAttributeType.Breach)
        {
            bool isBreach = type == EquipmentAttributeType.Breach;
            UpdateUpgradePanel(isBreach);

            // 特效
            if (upgradeEffectEvent != null)
            {
                upgradeEffectEvent.Execute();
            }
            if(isBreach && breakEffectEvent != null)
            {
                breakEffectEvent.Execute();
            }

            UpOneKeyEquipUp();
        }
    }

    private void OnCharacterSelected(int charId, SelectState state)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        // Acts only on a Select event, in the upgrade-equip selector mode, for an unlocked
        // character.
        if (GameManager.Instance.SelectCharacterMgr.ShowType != SelectCharacterShowType.UpgradeEquipOrOptionalGift)
        {
            return;
        }
        if (state != SelectState.Select)
        {
            return;
        }
        Character ch = GameManager.Instance.MainPlayer.GetCharacterById(charId);
        if (!ch.IsUnlocked)
        {
            return;
        }
        // Rebuilds in the same order as opening: the character first, then the panel and buttons
        // that depend on it.
        _curCharacterId = charId;
        UpdateUpgradePanel();
        UpOneKeyEquipUp();
        ShowAllUpArrow();
    }

    /// <summary>
    /// The order matches the indexes of the character's EquipmentList; Weapon is 0.
    /// </summary>
    enum EquipSlot
    {
        Weapon,
        Clothes,
        Jewelry,
    }
}
