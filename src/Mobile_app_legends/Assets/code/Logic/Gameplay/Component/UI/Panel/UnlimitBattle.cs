/*
 * Runs the panel for the current unlimited-fight stage: boss name, luck bar, free attempts or cost
 * item, sweep and fight buttons, and a reward preview. All of it is read from
 * UnlimitMgr.CurUnlimitInfo and its UnlimitFightConfig. Start wires up the buttons and subscribes
 * to UnlimitMgr and ItemMgr events, and OnDestroy removes the same handlers. The manager event
 * handlers return early while the panel is closed, so a closed panel is refreshed only when it
 * next opens. Sweep and fast-mop clicks ask UnlimitMgr for a result, finished mops open
 * RewardPanel, and a stage update that arrives while RewardPanel is open is applied only after it
 * closes.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class UnlimitBattle : MonoBehaviour
{
    #region Constants

    public float specialRewardDelay = 0.5f;
    /// <summary>
    /// Seconds on the unscaled timer before the fight button becomes clickable after a special boss
    /// is shown.
    /// </summary>
    public float delayEnableFightBtn = 2f;

    #endregion

    #region Members

    public UIGrid gridReward;

    public UISprite progress;
    public UILabel labelLuckDescription;

    public UILabel labelName;

    public UIButton btnSweep;
    public UIButton btnFight;
    public UIButton btnFastMop;

    public UILabel itemNum;

    public UILabel labelFreeTimes;
    public IconController costItem;

    /// <summary>
    /// Template for extra reward icons: UpdateReward clones it when the config previews more
    /// rewards than _rewardList holds.
    /// </summary>
    private ItemIconInfo _rewardIcon;
    private List<ItemIconInfo> _rewardList;

    private OpenClosePanel _openClosePanel;

    #endregion

    #region Init

    void Start()
    {
        // Missing bindings are only logged in debug builds; setup goes on regardless.
        if (gridReward == null || progress == null || labelName == null || btnSweep == null || itemNum == null
            || labelLuckDescription == null || labelFreeTimes == null || btnFight == null || btnFastMop == null)
        {
            if (Global.DEBUG) Debug.LogError("UnlimitBattle component not bind!");
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        _rewardList = new List<ItemIconInfo>();
        // The starting pool of reward icons comes from the grid's children, and all are hidden
        // until UpdateReward shows the ones it needs.
        gridReward.GetComponentsInChildren(_rewardList);

        for (int i = 0; i < _rewardList.Count; i++)
        {
            _rewardList[i].gameObject.SetActive(false);
        }

        // At least one ItemIconInfo must exist under gridReward, since the first becomes the clone
        // template.
        _rewardIcon = _rewardList[0];

        EventDelegate.Add(btnSweep.onClick, OnSweepClick);
        EventDelegate.Add(btnFastMop.onClick, OnFastMopClick);

        GameManager gameMgr = Singleton<GameManager>.Instance;

        gameMgr.ItemMgr.OnItemInfoChangedEvent += OnItemInfoChange;

        UnlimitMgr unlimiMgr = gameMgr.UnlimitMgr;

        unlimiMgr.InitializeEvent += OnInitialize;
        unlimiMgr.UpdateSingleInfoEvent += OnUpdateSingleInfo;
        unlimiMgr.MopFinishedEvent += OnMopFinished;
        unlimiMgr.ResetClearLuckyTimeEvent += OnResetClearLuckyTime;

        unlimiMgr.FastMopEnabledChangedEvent += OnFastMopEnabledChanged;
        unlimiMgr.FastMopFinishedEvent += OnFastMopFinished;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)

        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;

        if (gameMgr != null)
        {
            gameMgr.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChange;

            gameMgr.UnlimitMgr.InitializeEvent -= OnInitialize;
            gameMgr.UnlimitMgr.UpdateSingleInfoEvent -= OnUpdateSingleInfo;
            gameMgr.UnlimitMgr.MopFinishedEvent -= OnMopFinished;
            gameMgr.UnlimitMgr.ResetClearLuckyTimeEvent -= OnResetClearLuckyTime;

            gameMgr.UnlimitMgr.FastMopEnabledChangedEvent -= OnFastMopEnabledChanged;
            gameMgr.UnlimitMgr.FastMopFinishedEvent -= OnFastMopFinished;
        }
    }

    #endregion

    #region CallBack

    void OnOpenStart(object param)
    {
        UpdateUnlimitInfo();

        UpdateFastMopState();
    }

    /// <summary>
    /// Only shows a tip while the panel is open; no panel field changes here.
    /// </summary>
    void OnInitialize()
    {
        if (!_openClosePanel.IsOpened)
            return;

        Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(103723));
    }

    void OnFastMopEnabledChanged()
    {
        if (!_openClosePanel.IsOpened)
            return;
        UpdateFastMopState();
    }

    /// <summary>
    /// The fast mop button is shown or hidden, never disabled, following
    /// UnlimitMgr.IsFastMopEnabled.
    /// </summary>
    private void UpdateFastMopState()
    {
        bool isFastMopEnabled = Singleton<GameManager>.Instance.UnlimitMgr.IsFastMopEnabled;
        btnFastMop.gameObject.SetActive(isFastMopEnabled);
    }

    /// <summary>
    /// The reward list is passed on only when OpenPanel reports success; otherwise nothing is
    /// shown.
    /// </summary>
    private void OpenRewardPanel()
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        if (uiMgr.OpenPanel(PanelType.RewardPanel))
        {
            OpenClosePanel panel = uiMgr.GetPanel(PanelType.RewardPanel);
            RewardPanel rewardPanel = panel.GetComponent<RewardPanel>();
            List<RewardItem> list = Singleton<GameManager>.Instance.UnlimitMgr.MopRewardList;
            rewardPanel.UpdateReward(list);
        }
    }

    void OnResetClearLuckyTime()
    {
        if (!_openClosePanel.IsOpened)
            return;

        // The tip appears only when the remaining clear count has dropped to exactly 0.
        if (Singleton<GameManager>.Instance.UnlimitMgr.LuckyLeftClearTime == 0)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(103720));
        }
    }

    void OnItemInfoChange(ItemInfo item, int oldCount)
    {
        if (!_openClosePanel.IsOpened)
            return;
        UnlimitFightBaseInfo unlimitFightBaseInfo = Singleton<GameManager>.Instance.UnlimitMgr.CurUnlimitInfo;
        UnlimitFightConfig unlimitConfig = UnlimitMgr.GetUnlimitFightConfig(unlimitFightBaseInfo.Id);

        // Only the stage's required item updates the count label; changes to other items are
        // ignored.
        if (unlimitConfig.NeedItem == item.ItemId)
        {
            UpdateCostItemNum(item.ItemId);
        }
    }

    void OnUpdateSingleInfo(int id)
    {
        if (!_openClosePanel.IsOpened)
            return;

        // While RewardPanel is still open, the refresh is deferred until that panel finishes
        // closing. Otherwise the refresh runs at once.
        OpenClosePanel panel = Singleton<UIManager>.Instance.GetPanel(PanelType.RewardPanel);
        if (panel.IsOpened)
        {
            panel.OnCloseFinishedEvent += OnRewardPanelCloseFinished;
        }
        else
        {
            UpdateUnlimit();
        }
    }
    private void UpdateUnlimit()
    {
        UnlimitMgr unlimiMgr = Singleton<GameManager>.Instance.UnlimitMgr;

        // PrepareUnlimit runs before UpdateUnlimitInfo, so the labels read CurUnlimitInfo after
        // the manager has prepared it for the same id.
        unlimiMgr.PrepareUnlimit(unlimiMgr.CurUnlimitInfo.Id);

        UpdateUnlimitInfo();
    }

    void OnRewardPanelCloseFinished()
    {
        UpdateUnlimit();

        OpenClosePanel panel = Singleton<UIManager>.Instance.GetPanel(PanelType.RewardPanel);
        // Removing the handler makes this a one-shot callback; without it, every later RewardPanel
        // close would refresh this panel again.
        panel.OnCloseFinishedEvent -= OnRewardPanelCloseFinished;
    }

    void OnSweepClick()
    {
        AlertMgr alertMgr = Singleton<AlertMgr>.Instance;

        // Only the three results checked below get a response here; any other result gets no
        // feedback from this method.
        MopUnlimitResult ret = Singleton<GameManager>.Instance.UnlimitMgr.MopUnlimit();

        if (ret == MopUnlimitResult.CostItemNotEnougn)
        {
            BuyCostItem();
        }
        else if (ret == MopUnlimitResult.NeverWinBoss)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(103716));
        }
        else if (ret == MopUnlimitResult.SpecialBoss)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(103711));

        }
    }

    /// <summary>
    /// CanFastMopUnlimit only checks; the actual FastMopUnlimit call happens in FastMopCallBack
    /// after the player accepts the confirmation dialog.
    /// </summary>
    void OnFastMopClick()
    {

        AlertMgr alertMgr = Singleton<AlertMgr>.Instance;

        MopUnlimitResult ret = Singleton<GameManager>.Instance.UnlimitMgr.CanFastMopUnlimit();

        // Any result other than SucceedAndContinued counts as a failure. A missing cost item here
        // shows a notice naming the item, not the purchase prompt that sweep uses.
        if (ret != MopUnlimitResult.SucceedAndContinued)
        {
            if (ret == MopUnlimitResult.CostItemNotEnougn)
            {
                alertMgr.OpenYesPanel(string.Format(LanUtil.GetLanStr(6590), GetCostItemName()));
            }
            else if (ret == MopUnlimitResult.NeverWinBoss)
            {
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(6588));
            }
            else if (ret == MopUnlimitResult.SpecialBoss)
            {
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(103711));

            }
        }
        else
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(6589), GetCostItemName()), FastMopCallBack, LanUtil.GetLanStr(2109), LanUtil.GetLanStr(2110), false);
        }
    }

    /// <summary>
    /// Resolves the current stage's NeedItem through the item config to its localized name.
    /// </summary>
    static string GetCostItemName()
    {
        UnlimitFightBaseInfo unlimitFightBaseInfo = Singleton<GameManager>.Instance.UnlimitMgr.CurUnlimitInfo;
        UnlimitFightConfig unlimitConfig = UnlimitMgr.GetUnlimitFightConfig(unlimitFightBaseInfo.Id);
        int nameRefId = Singleton<ConfigManager>.Instance.Item.GetConfigById(unlimitConfig.NeedItem).ItemName;
        return LanUtil.GetLanStr(nameRefId);
    }


    private void FastMopCallBack(bool yesOrNo)
    {
        if (yesOrNo)
        {
            Singleton<GameManager>.Instance.UnlimitMgr.FastMopUnlimit();
        }
    }

    /// <summary>
    /// Static, so it can be called without a panel instance; accepting the dialog leads to
    /// OpenRechargeSoul.
    /// </summary>
    public static void BuyCostItem()
    {
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(103708), BuyItemCallBack, LanUtil.GetLanStr(103709), LanUtil.GetLanStr(2110), true);
    }

    private static void BuyItemCallBack(bool yesOrNo)
    {
        if (!yesOrNo)
            return;
        Singleton<AlertMgr>.Instance.OpenRechargeSoul();
    }

    /// <summary>
    /// Normal and fast mops both end by opening the same reward panel, filled from
    /// UnlimitMgr.MopRewardList.
    /// </summary>
    void OnMopFinished()
    {
        if (!_openClosePanel.IsOpened)
            return;

        OpenRewardPanel();
    }

    void OnFastMopFinished()
    {
        if (!_openClosePanel.IsOpened)
            return;

        OpenRewardPanel();
    }

    #endregion

    #region Update
    private void UpdateUnlimitInfo()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;

        UnlimitMgr mgr = gameMgr.UnlimitMgr;

        UnlimitFightBaseInfo unlimitFightBaseInfo = mgr.CurUnlimitInfo;
        UnlimitFightConfig unlimitConfig = UnlimitMgr.GetUnlimitFightConfig(unlimitFightBaseInfo.Id);
        UnlimitFightConfig.CharacterInfo bossInfo = unlimitConfig.Opponent[unlimitFightBaseInfo.BossType];

        CharacterConfig bossConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(bossInfo.charId);

        string bossName = LanUtil.GetLanStr(bossConfig.Name);
        labelName.text = bossName;

        // The lucky value is scaled by 0.0001 into the sprite's fill amount: 2500 gives 0.25 and
        // 10000 fills the bar.
        progress.fillAmount = UnlimitMgr.GetLuckyValue(unlimitFightBaseInfo.Id, unlimitFightBaseInfo.FightTimes) * 0.0001f;

        string luckDescription = string.Empty;
        bool isSpecialBoss = mgr.IsSpecialBoss;
        // Special bosses get one of two descriptions, depending on whether the player has already
        // unlocked that character; normal bosses get a fixed text.
        if (isSpecialBoss)
        {
            bool unlocked = gameMgr.MainPlayer.IsCharacterUnlocked(bossInfo.charId);
            if (unlocked)
            {
                luckDescription = string.Format(LanUtil.GetLanStr(103722), bossName);
            }
            else
            {
                luckDescription = string.Format(LanUtil.GetLanStr(103710), bossName);
            }
        }
        else
        {
            luckDescription = LanUtil.GetLanStr(103707);
        }
        labelLuckDescription.text = luckDescription;

        // While free attempts remain, the label shows remaining and configured free counts and the
        // cost icon is hidden. Otherwise the cost item's icon and owned count appear.
        if (unlimitFightBaseInfo.FreeTimesLeft > 0)
        {
            costItem.gameObject.SetActive(false);
            labelFreeTimes.gameObject.SetActive(true);

            labelFreeTimes.text = string.Format(LanUtil.GetLanStr(103718), unlimitFightBaseInfo.FreeTimesLeft, unlimitConfig.FreeTime);
        }
        else
        {
            labelFreeTimes.gameObject.SetActive(false);
            costItem.gameObject.SetActive(true);

            int needItemId = unlimitConfig.NeedItem;
            costItem.SetIcon(needItemId);
            UpdateCostItemNum(needItemId);
        }

        // A special boss always uses the fight button, disabled at first and enabled by a timer
        // after delayEnableFightBtn seconds.
        if (isSpecialBoss)
        {
            btnSweep.gameObject.SetActive(false);
            btnFight.gameObject.SetActive(true);
            btnFight.isEnabled = false;
            Singleton<TimerEventMgr>.Instance.Add(delayEnableFightBtn, EnableFightBtn, TimeType.Unscaled);
        }
        else
        {
            // For normal bosses, sweep replaces fight once Pass equals 1; any other value shows
            // the fight button.
            bool canSweep = (unlimitFightBaseInfo.Pass == 1);
            btnSweep.gameObject.SetActive(canSweep);
            btnFight.gameObject.SetActive(!canSweep);
            btnFight.isEnabled = true;
        }

        UpdateReward();
    }

    private void EnableFightBtn()
    {
        btnFight.isEnabled = true;
    }

    private void UpdateCostItemNum(int itemId)
    {
        ItemMgr mgr = Singleton<GameManager>.Instance.ItemMgr;
        int ownItem = mgr.GetItemCount(itemId);
        // Shown as the owned count over a fixed need of 1. The color is 0 at one or more items and
        // 14 otherwise, so 0 owned picks color 14.
        itemNum.text = string.Format(LanUtil.GetLanStr(1004), ownItem, 1);

        int colorId = (ownItem >= 1 ? 0 : 14);

        itemNum.color = Singleton<ColorConfig>.Instance.GetColor(colorId);
    }

    /// <summary>
    /// Reuses pooled icons, clones the template for extras, then hides the leftovers. With 3 icons
    /// and 5 previewed rewards, icons 3 and 4 are cloned; a later stage with 2 rewards hides icons
    /// 2 to 4.
    /// </summary>
    private void UpdateReward()
    {
        UnlimitFightBaseInfo unlimitFightBaseInfo = Singleton<GameManager>.Instance.UnlimitMgr.CurUnlimitInfo;
        UnlimitFightConfig unlimitConfig = UnlimitMgr.GetUnlimitFightConfig(unlimitFightBaseInfo.Id);
        int[] rewards = unlimitConfig.RewardPreview;

        ItemIconInfo icon;

        int i = 0;
        for (; i < rewards.Length; i++)
        {
            if (i < _rewardList.Count)
            {
                icon = _rewardList[i];
            }
            else
            {
                Transform trans = _rewardIcon.transform;
                // Clones copy the template's parent and local scale, so they sit in the same grid
                // at the same size.
                icon = Instantiate(_rewardIcon, trans.position, trans.rotation) as ItemIconInfo;
                icon.transform.parent = trans.parent;
                icon.transform.localScale = trans.localScale;
                _rewardList.Add(icon);
            }

            icon.gameObject.SetActive(true);
            icon.SetItem(rewards[i]);
        }

        for (; i < _rewardList.Count; i++)
        {
            _rewardList[i].gameObject.SetActive(false);
        }

        // Reposition runs after the activation changes, so the grid lays out the current set of
        // icons.
        gridReward.Reposition();
    }

    #endregion
}
