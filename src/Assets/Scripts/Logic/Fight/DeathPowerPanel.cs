/*
 * Drives the death power upgrade screen. A normal or fast click checks DeathPowerMgr and sends a
 * request, and the manager's upgrade events then start a timed chain: star fly effects counted by
 * the star cost, then the upgrade effect, then the result panel opened with the chosen mode. While
 * that chain runs, IsUpgrading locks the three buttons and blocks UpdatePanel. The labels refresh
 * on open, on manager change events and after the result panel closes. _mode and
 * _firstNotReachThreeStarLevel carry state from a click to later callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class DeathPowerPanel : MonoBehaviour
{
    public enum UpgradeMode
    {
        Normal,
        Fast,
    }

    #region Public Variables
    public UIButton upgradeBtn;
    public UIButton homeBtn;

    public UIButton btnFastUpgrade;

    public UILabel curUpgradeTypeLabel;
    public UILabel costStarLabel;
    public UILabel attributeIncraseLabel;

    public UILabel totalHpLabel;
    public UILabel totalAttackLabel;
    public UILabel totalMpLabel;
    public UILabel totalSpLabel;
    public UILabel totalDefenceLabel;
    public UILabel totalCriticalLabel;

    /// <summary>
    /// Gap between star fly effects, handed to the timer together with the star count.
    /// </summary>
    public float starAddTime;
    /// <summary>
    /// Delay after the last star before the upgrade effect plays.
    /// </summary>
    public float upgradingDelayTime;
    /// <summary>
    /// Delay after the upgrade effect before the result panel opens.
    /// </summary>
    public float upgradeCompleteDelayTime;

    public OneTimeEffect lastEffect;
    public OneTimeEffect upgradeEffect;
    public OneTimeEffect starFlyEffect;
    public OpenClosePanel upgradeCompletePanel;
    #endregion

    #region Private Variables
    private OpenClosePanel _selfOpenClosePanel;
    /// <summary>
    /// Set to the star cost, then decremented once per star effect; it also serves as the index
    /// into starFlyEffectList.
    /// </summary>
    private int _starCost;
    /// <summary>
    /// Kept so OnGoToStoryLevelConfirm, which runs later from the dialog callback, can pass the
    /// level on.
    /// </summary>
    private int _firstNotReachThreeStarLevel;

    private bool _isUpgrading;
    /// <summary>
    /// Mode of the last request, passed to the result panel as its open parameter.
    /// </summary>
    private UpgradeMode _mode;

    /// <summary>
    /// Pool of star effects. Index 0 is the bound starFlyEffect; further clones are added on demand
    /// and kept for later upgrades.
    /// </summary>
    private List<OneTimeEffect> starFlyEffectList = new List<OneTimeEffect>();

    private bool IsUpgrading
    {
        get { return _isUpgrading; }
        // Only an actual change touches the buttons; while the value is true, the upgrade, home
        // and fast upgrade buttons are disabled.
        set
        {
            if (_isUpgrading != value)
            {
                _isUpgrading = value;
                upgradeBtn.isEnabled = !_isUpgrading;
                homeBtn.isEnabled = !_isUpgrading;

                btnFastUpgrade.isEnabled = !_isUpgrading;
            }
        }
    }

    #endregion

    private void Awake()
    {
        // If any binding is missing, it logs in debug builds and returns before any event is
        // subscribed.
        if (upgradeBtn == null || curUpgradeTypeLabel == null || costStarLabel == null || attributeIncraseLabel == null || totalHpLabel == null || totalAttackLabel == null ||
            totalMpLabel == null || totalSpLabel == null || totalDefenceLabel == null || totalCriticalLabel == null || lastEffect == null || upgradeEffect == null || upgradeCompletePanel == null ||
            btnFastUpgrade == null)
        {
            if (Global.DEBUG) Debug.LogWarning("Bind Error: bind objects can not be null.");
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();

        _selfOpenClosePanel.OnOpenStartEvent += OnStartOpenPanel;
        _selfOpenClosePanel.OnCloseStartEvent += OnStartClosePanel;
        upgradeCompletePanel.OnCloseFinishedEvent += OnFinishCloseUpgradePanel;

        GameManager gameManager = Singleton<GameManager>.Instance;
        DeathPowerMgr deathPowerMgr = gameManager.DeathPowerMgr;
        deathPowerMgr.OnUpgradeDeathPowerEvent += OnUpgradeDeathPower;
        deathPowerMgr.OnDeathPowerChangedEvent += UpdatePanel;
        deathPowerMgr.FastUpgradeDeathPowerEvent += OnFastUpgradeDeathPower;

        EventDelegate.Add(upgradeBtn.onClick, OnUpgradeClick);
        EventDelegate.Add(homeBtn.onClick, OnHomeClick);
        EventDelegate.Add(btnFastUpgrade.onClick, OnFastUpgrade);

        // Seeds the pool so the bound effect is used as the first entry.
        starFlyEffectList.Add(starFlyEffect);
    }

    private void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnStartOpenPanel;
            _selfOpenClosePanel.OnCloseStartEvent -= OnStartClosePanel;
        }

        if (upgradeCompletePanel != null)
        {
            upgradeCompletePanel.OnCloseFinishedEvent -= OnFinishCloseUpgradePanel;
        }

        // Manager unsubscription is skipped when no GameManager instance is returned.
        GameManager gameManager = Singleton<GameManager>.Instance;

        if (gameManager != null)
        {
            gameManager.DeathPowerMgr.OnUpgradeDeathPowerEvent -= OnUpgradeDeathPower;
            gameManager.DeathPowerMgr.OnDeathPowerChangedEvent -= UpdatePanel;
            gameManager.DeathPowerMgr.FastUpgradeDeathPowerEvent -= OnFastUpgradeDeathPower;
        }
    }

    private void OnStartOpenPanel(object param)
    {
        lastEffect.PlayEffect();

        // Reset before UpdatePanel, because UpdatePanel returns early while IsUpgrading is true.
        IsUpgrading = false;

        UpdatePanel();
    }


    private void OnStartClosePanel()
    {
        lastEffect.StopEffect();
    }


    private void OnUpgradeClick()
    {
        Upgrade(UpgradeMode.Normal);
    }

    //快速升阶
    private void OnFastUpgrade()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;

        // If the free privilege card is not marked as used, the code shows a tip, requests the
        // card and stops there.
        if (!gameManager.MonthCardMgr.IsUsedFreePrivilegeCard)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(129394));
            gameManager.MonthCardMgr.ReqGetFreePrivilegeCard();
            return;
        }


        // When fast upgrade is not possible, a yes/no dialog offers recharge instead of upgrading.
        if (!gameManager.DeathPowerMgr.CanFastUpgrade)
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(129377), OnOpenRecharge);
        }
        else
        {
            Upgrade(UpgradeMode.Fast);
        }
    }


    private void OnOpenRecharge(bool yesOrNo)
    {
        //确认充值
        if (!yesOrNo)
        {
            return;
        }

        // The recharge opens for the commodity of the privilege month card.
        int commodityId = Singleton<GameManager>.Instance.MonthCardMgr.GetMonthCard(MonthCard.MonthCardType.Privilege).CommodityId;
        Singleton<AlertMgr>.Instance.OpenRechargeSoul(commodityId, false);
    }

    private void Upgrade(UpgradeMode mode)
    {
        // Stored before the gate, so the result panel later opens with this mode.
        _mode = mode;

        GameManager gameManager = Singleton<GameManager>.Instance;
        // Both modes share this gate. Only a request is sent here; the animation waits for the
        // manager's event.
        if (gameManager.DeathPowerMgr.CanUpgradeDeathPower)
        {
            if (mode == UpgradeMode.Normal)
            {
                gameManager.DeathPowerMgr.RequstUpgradeDeathPower();
            }
            else if (mode == UpgradeMode.Fast)
            {
                gameManager.DeathPowerMgr.ReqFastUpgradeDeathPower();
            }
        }
        else
        {
            AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
            _firstNotReachThreeStarLevel = Singleton<GameManager>.Instance.Mission.GetFirstNotReachThreeStarLevel();

            // If the mission returns 0, only a yes panel opens. Any other value opens a yes/no
            // dialog whose confirmation jumps to that level.
            if (_firstNotReachThreeStarLevel == 0)
            {
                alertMgr.OpenYesPanel(LanUtil.GetLanStr(5818));
            }
            else
            {
                alertMgr.OpenYesOrNoPanel(LanUtil.GetLanStr(5807), OnGoToStoryLevelConfirm);
            }
        }
    }

    private void OnGoToStoryLevelConfirm(bool isYes)
    {
        if (isYes)
        {
            MainSceneUIManager mainSceneUIManager = SceneSingleton<MainSceneUIManager>.Instance;
            if (mainSceneUIManager != null)
            {
                // Opens the target system with the stored level as the first parameter and the
                // other two set to zero.
                TargetSystem targetSystem = new TargetSystem()
                {
                    systemType = 4,
                    param1 = _firstNotReachThreeStarLevel,
                    param2 = 0,
                    param3 = 0,
                };
                mainSceneUIManager.OpenTargetSystem(targetSystem);
            }
        }
    }

    private void OnUpgradeDeathPower()
    {
        //该界面未打开则不会触发动画
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        PlayEffect();
    }

    private void PlayEffect()
    {
        // Locks the buttons and UpdatePanel until ShowUpgradResult unlocks them.
        IsUpgrading = true;

        int curDeathPowerId = Singleton<GameManager>.Instance.DeathPowerMgr.CurDeathPowerId;
        // Reads the star cost from the config of the current id. With a cost of 3, the pool grows
        // to 3 entries and the callback plays indices 2, 1 and 0.
        _starCost = Singleton<ConfigManager>.Instance.DeathPowerConfig.GetConfigById(curDeathPowerId).ConsumptionInPower;


        InitStartFlyingEffectList();

        // Schedules PlayUpgradeStarFlyingEffect on unscaled time with the star count and
        // starAddTime; the callback counts _starCost down and moves on when it reaches zero.
        Singleton<TimerEventMgr>.Instance.Add(0, PlayUpgradeStarFlyingEffect, _starCost, starAddTime, TimeType.Unscaled);
    }

    private void InitStartFlyingEffectList()
    {
        // Starts from the current pool size, so only the shortfall is cloned. For example, a pool
        // of 1 and a cost of 4 produce three clones.
        for (int i = starFlyEffectList.Count; i < _starCost; ++i)
        {
            OneTimeEffect oneTimeEffect = GameObject.Instantiate(starFlyEffect) as OneTimeEffect;
            // Each clone gets the original's parent and local position, so it starts where the
            // original does.
            oneTimeEffect.transform.parent = starFlyEffect.transform.parent;
            oneTimeEffect.transform.localPosition = starFlyEffect.transform.localPosition;
            starFlyEffectList.Add(oneTimeEffect);
        }
    }

    private void PlayUpgradeStarFlyingEffect()
    {
        // Plays from the highest index downward, so each star in one run uses a different pool
        // entry.
        starFlyEffectList[_starCost - 1].PlayEffect();
        --_starCost;

        // After the last star, the upgrade effect is scheduled upgradingDelayTime later.
        if (_starCost == 0)
        {
            Singleton<TimerEventMgr>.Instance.Add(upgradingDelayTime, PlayUpgradeEffect, TimeType.Unscaled);
        }
    }

    private void PlayUpgradeEffect()
    {
        // The idle effect stops while the upgrade effect plays; ShowUpgradResult starts it again.
        lastEffect.StopEffect();
        upgradeEffect.PlayEffect();

        Singleton<TimerEventMgr>.Instance.Add(upgradeCompleteDelayTime, ShowUpgradResult, TimeType.Unscaled);
    }

    private void ShowUpgradResult()
    {
        upgradeCompletePanel.Open(param: _mode);
        // The lock is released after the result panel opens; the labels refresh when that panel
        // finishes closing.
        IsUpgrading = false;
        lastEffect.PlayEffect();
    }

    private void OnFinishCloseUpgradePanel()
    {
        //更新UI
        UpdatePanel();
    }


    private void UpdatePanel()
    {
        //避免更新升阶面板
        if (!_selfOpenClosePanel.IsOpened || IsUpgrading)
        {
            return;
        }

        DeathPowerMgr deathPowerMgr = Singleton<GameManager>.Instance.DeathPowerMgr;
        int nextId = deathPowerMgr.NextDeathPowerId;
        // If the next level's config is null, the next-level labels are skipped and only the
        // totals below refresh.
        DeathPowerConfig nextLevelConfig = Singleton<ConfigManager>.Instance.DeathPowerConfig.GetConfigById(nextId);

        if (nextLevelConfig != null)
        {
            SystemBuff systemBuff = Singleton<ConfigManager>.Instance.SystemBuff.GetConfigById(nextLevelConfig.BuffId);
            // Only the first attribute of the next level's buff is shown.
            AttributeTypeValueEx attriType = systemBuff.Attributes[0];

            // Crit goes through a format string, while other types show the raw value.
            if (attriType.type == (int)AttributeType.Crit)
            {
                attributeIncraseLabel.text = string.Format(LanUtil.GetLanStr(5809), attriType.value);
            }
            else
            {
                attributeIncraseLabel.text = attriType.value.ToString();
            }

            costStarLabel.text = string.Format(LanUtil.GetLanStr(5808), nextLevelConfig.ConsumptionInPower);
            curUpgradeTypeLabel.text = LanUtil.GetLanStr(nextLevelConfig.PowerName);
        }

        CharacterAttributesMin attributes = deathPowerMgr.TotalAttributes;
        // Totals are rounded up to whole numbers, except crit, which is passed through unrounded.
        totalAttackLabel.text = string.Format(LanUtil.GetLanStr(5802), Mathf.CeilToInt(attributes.atk));
        totalDefenceLabel.text = string.Format(LanUtil.GetLanStr(5805), Mathf.CeilToInt(attributes.def));
        totalCriticalLabel.text = string.Format(LanUtil.GetLanStr(5806), attributes.crit);
        totalHpLabel.text = string.Format(LanUtil.GetLanStr(5801), Mathf.CeilToInt(attributes.hp));
        totalMpLabel.text = string.Format(LanUtil.GetLanStr(5803), Mathf.CeilToInt(attributes.mp));
        totalSpLabel.text = string.Format(LanUtil.GetLanStr(5804), Mathf.CeilToInt(attributes.sta));
    }

    //快速升阶结果
    private void OnFastUpgradeDeathPower()
    {
        //该界面未打开则不会触发动画
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        PlayEffect();
    }

    private void OnHomeClick()
    {
        MainSceneUIManager mainSceneUIManager = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneUIManager != null)
        {
            // Closing goes through the scene UI manager; nothing happens when no manager instance
            // exists.
            mainSceneUIManager.ClosePanel(PanelType.DeathPowerPanel);
        }
    }
}
