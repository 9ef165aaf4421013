/*
 * Renders one soul-ability entry for a given character and handles its upgrade button.
 * UpdateSoulAbility reads the ability's config and the character's learned info from
 * SoulAbilityMgr. A missing info record is treated as not yet activated: the icon and buttons are
 * greyed, and the unlock condition is shown instead of level and cost. The method stores the
 * character and ability ids so that OnUpSoulAbility can later ask the manager whether an upgrade
 * is allowed, then either send the request or route to the matching notice or panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoulAbilityItem : MonoBehaviour
{
    public UILabel abilityNameLabel;
    public UISprite soulAbilityIcon;
    public UILabel levelLabel;
    public UILabel descripLabel;
    public UILabel weaponLabelDesc;  //显示被动附加到的武器等级 或激活条件 （之前判定武器等级致使无法升级）
    public UISprite upgradeBtnBack;
    public UISprite upgradeBtnFront;
    public GameObject upgradeCost;
    public UILabel needGoldNum;
    public EventDelegate playLevelEffect;
    public OpenClosePanel buySkillPointPanel;

    /// <summary>
    /// Set by UpdateSoulAbility and read by OnUpSoulAbility, so an upgrade always targets the entry
    /// that was last displayed.
    /// </summary>
    private int _charId;
    private int _soulAbilityId;

    private void Awake()
    {
        // Only logs a missing binding in debug builds; nothing else runs in Awake either way.
        if (soulAbilityIcon == null ||
            levelLabel == null ||
            descripLabel == null ||
            needGoldNum == null ||
            upgradeBtnBack == null ||
            upgradeBtnFront == null ||
            playLevelEffect == null||
            buySkillPointPanel==null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("SoulAbilityItem bind error!");
            return;
        }
    }

    /// <summary>
    /// changeType matters only for LevelUp, which fires the level effect after all fields are
    /// refreshed.
    /// </summary>
    public void UpdateSoulAbility(int charId, int soulAbilityId, SoulAbilityChange changeType = SoulAbilityChange.None)
    {
        SoulAbilityConfig soulConfig = ConfigManager.Instance.SoulAbility.GetConfigById(soulAbilityId);
        if (soulConfig == null)
            return;
        SoulAbilityMgr soulAbilityMgr = GameManager.Instance.SoulAbilityMgr;
        SoulAbilityInfo soulAbilityInfo = soulAbilityMgr.FindSoulAbilityInfo(charId, soulAbilityId);
        _charId = charId;
        _soulAbilityId = soulAbilityId;
        abilityNameLabel.text = LanUtil.GetLanStr(soulConfig.Name);
        // An ability the character has not learned is described at level 1.
        descripLabel.text = SoulAbilityMgr.GetSoulAbilityDesc(_charId, _soulAbilityId, soulAbilityInfo == null ? 1 : soulAbilityInfo.SoulAbilityLevel);
        ResourceConfig resConfig = null;
        ResourceConfig.Resource iconRes = ResourceConfig.GetResource(ResourceConfig.ResourceType.PassiveSkill, soulConfig.ID, out resConfig);
        if (iconRes != null)
        {
            soulAbilityIcon.atlas = resConfig.IconAtlas;
            soulAbilityIcon.spriteName = iconRes.iconSprite;
        }
        bool isActive = soulAbilityInfo != null;
        // A null material restores default rendering; the desaturate material greys the icon and
        // both button sprites of a locked ability.
        Material mat = isActive ? null : UIManager.Instance.DesaturateMaterial;
        soulAbilityIcon.CustomMaterial = mat;
        upgradeBtnBack.CustomMaterial = mat;
        upgradeBtnFront.CustomMaterial = mat;
        Character character = GameManager.Instance.MainPlayer.GetCharacterById(_charId);
        List<Equipment> equiplist = character.EquipmentList;
        // Only the first equipment entry's level counts as the weapon level; with no equipment it
        // is 0.
        int equipLevel = equiplist.Count > 0 ? character.EquipmentList[0].Level : 0;
        int stageLevel = character.Info.StageLevel;
        //  第N胎解锁 & 武器强化至M级
        if (isActive == false)
        {
            weaponLabelDesc.text = GetConditionDes(soulConfig.ActivateCondition, stageLevel, equipLevel);
            upgradeCost.SetActive(false);
            levelLabel.gameObject.SetActive(false);
        }
        else
        {
            upgradeCost.SetActive(true);
            levelLabel.gameObject.SetActive(true);
            levelLabel.text = "Lv." + soulAbilityInfo.SoulAbilityLevel.ToString();

            // Weapon level needed for the next upgrade. With MaxLevel 1 it is the current level +
            // 1 (level 3 needs 4). Otherwise it is the current level × MaxLevel (level 3 with
            // MaxLevel 5 needs 15).
            int levelLimit = soulConfig.MaxLevel == 1 ? soulAbilityInfo.SoulAbilityLevel + 1 : soulAbilityInfo.SoulAbilityLevel * soulConfig.MaxLevel;
            string conditionStr = string.Empty;
            // Chooses between two texts depending on whether the weapon level is still below the
            // requirement; both texts are given the requirement number.
            if (levelLimit > equipLevel)
                conditionStr = string.Format(LanUtil.GetLanStr(132006), levelLimit);
            else
                conditionStr = string.Format(LanUtil.GetLanStr(132007), levelLimit);

            weaponLabelDesc.text = conditionStr;
            // Cost grows linearly with the current level, e.g. Cost 100 at level 3 gives 300. The
            // number turns red when the player's gold is below it.
            int cost = soulConfig.Cost * soulAbilityInfo.SoulAbilityLevel;
            needGoldNum.text = cost.ToString();
            needGoldNum.color = GameManager.Instance.MainPlayer.PlayerInfo.Gold >= cost ? Color.white : Color.red;
        }

        // Play upgrade effect
        if (changeType == SoulAbilityChange.LevelUp)
        {
            if (playLevelEffect != null)
                playLevelEffect.Execute();
        }
    }

    // 添加获取条件字符串转化方法
    private static string GetConditionDes(SoulAbilityConfig.ActiveCondition condition, int stage, int equipLevel)
    {
        string conditionDes = string.Empty;
        // When both a stage and an equipment level are required, one of three texts is chosen
        // according to which requirement the character already meets. Otherwise, a
        // single-requirement text is used.
        if (condition.stage > 0 && condition.equipLevel > 0)
        {
            // Equipment level is checked first, so when both requirements are met the first text
            // is the one shown.
            if (equipLevel >= condition.equipLevel)
                conditionDes = string.Format(LanUtil.GetLanStr(132001), condition.stage, condition.equipLevel);
            else if (stage >= condition.stage)
                conditionDes = string.Format(LanUtil.GetLanStr(132002), condition.stage, condition.equipLevel);
            else
                conditionDes = string.Format(LanUtil.GetLanStr(132003), condition.stage, condition.equipLevel);

            return conditionDes;
        }
        // When stage is not positive, the equipment-level text is used, even if that level is also
        // 0.
        if (condition.stage > 0)
            conditionDes = string.Format(LanUtil.GetLanStr(132004), condition.stage);
        else
            conditionDes = string.Format(LanUtil.GetLanStr(132005), condition.equipLevel);
        return conditionDes;
    }

    /// <summary>
    /// Each check result gets its own response, and a shortage of skill points opens the purchase
    /// panel directly. A result not listed here does nothing.
    /// </summary>
    public void OnUpSoulAbility()
    {
        SoulAbilityMgr soulMgr = GameManager.Instance.SoulAbilityMgr;
        UpgradeSoulAbilityResult result = soulMgr.CanUpgradeSoulAbility(_charId, _soulAbilityId);
        if (result == UpgradeSoulAbilityResult.Valid)
        {
            soulMgr.ReqUpgradeSoulAbility(_charId, _soulAbilityId);
        }
        else if (result == UpgradeSoulAbilityResult.GoldNotEnough)
        {
            AlertMgr.Instance.NoticeExchangeGold();
        }
        else if (result == UpgradeSoulAbilityResult.SkillPointNotEngough)
        {
            buySkillPointPanel.Open(false);
        }
        else if (result == UpgradeSoulAbilityResult.WeaponNotEnough)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(2410));
        }
        else if (result == UpgradeSoulAbilityResult.NotActive)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(2409));
        }
    }
}
