/*
 * Drives the lottery screen: it shows prices, free-draw counts and countdowns for the gold, soul
 * and special draws, starts draws when its buttons are clicked, and hands results to the reward
 * panel. Awake binds the buttons and subscribes to LotteryMgr and player events, which then call
 * UpdatePanel and the cost methods to redraw labels; the cooldown events are subscribed only
 * between panel open and close. When LotteryMgr raises a reward, gold draws open the reward panel
 * at once, while soul and special draws first play a button effect behind an input mask and open
 * it after a timer. Labels are rebuilt from LotteryMgr, the player info and lottery setting id 1
 * each time; besides the OpenClosePanel reference, the panel keeps just the effect timer and two
 * subscription flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class LotteryPanel : MonoBehaviour
{
    public UILabel labGoldCountReward = null;               //金币抽取次数优惠显示
    public UILabel labGoldFreeCount = null;                 //铜钱抽取免费次数显示
    public UILabel labGoldCost = null;                      //铜钱抽取消耗显示
    public UILabel labGoldCostTen = null;                   //铜钱十连抽取消耗显示
    public GameObject goldTenPreferentialObj = null;        //铜钱十连抽优惠标签
    public GameObject goldTenDiscountObj = null;            //铜钱十连折扣标签
    public UILabel labGoldTenDiscount = null;               //铜钱十连折扣显示

    public UILabel labSoulCountReward = null;               //灵魂抽取次数优惠显示
    public UILabel labSoulFreeTime = null;                  //灵魂抽取免费时间显示
    public UILabel labSoulCost = null;                      //灵魂抽取消耗显示
    public UILabel labSoulCostTen = null;                   //灵魂十连抽取消耗显示
    public GameObject soulTenPreferentialObj = null;        //灵魂十连抽优惠标签
    public GameObject soulTenDiscountObj = null;            //灵魂十连折扣标签
    public UILabel labSoulTenDiscount = null;               //灵魂十连折扣显示

    public UILabel labSpecialCost = null;                   //宝箱消耗显示

    public UIButton btnGold = null;                         //铜钱抽取按钮
    public UIButton btnGoldTen = null;                      //铜钱十连抽取按钮
    public UIButton btnSoul = null;                         //灵魂抽取按钮
    public UIButton btnSoulTen = null;                      //灵魂十连抽取按钮
    public UIButton btnSpecial = null;                      //宝箱抽取按钮

    public GameObject firstSoulOneSpr = null;               //首次灵魂抽单抽对应标签
    public GameObject otherSoulOneSpr = null;               //非首次灵魂单抽对应标签
    public GameObject firstSoulTenSpr = null;               //首次灵魂十连抽对应标签
    public GameObject otherSoulTenSpr = null;               //非首次灵魂十连抽对应标签

    public float btnSoulEffectTime = 0.1f;                  //灵魂抽按钮特效表现时间
    public float btnSoulTenEffectTime = 0.1f;               //灵魂十连抽按钮特效表现时间
    public float btnSpecialEffectTime = 0.1f;               //宝箱按钮特效表现时间
    public OneTimeEffect soulEffect = null;                 //灵魂抽按钮特效
    public OneTimeEffect soulTenEffect = null;              //灵魂十连抽按钮特效
    public OneTimeEffect specialEffect = null;              //宝箱按钮特效
    /// <summary>
    /// Pending delay before the reward panel opens. It is kept so that a newer reward can cancel
    /// it, and ShowRewardPanel clears it when it runs.
    /// </summary>
    private TimerEvent _effectTimer = null;                 //按钮特效计时器

    public PortraitController goldSpecCharacterPortrait = null;     //宝箱下一次抽中指定品阶武将图像
    public GameObject goldSpecCharacter = null;             //宝箱下一次抽中指定品阶武将

    public UIGrid uiGrid = null;                            //界面元素布局

    private OpenClosePanel _openClosePanel = null;
    /// <summary>
    /// True while UpdateGoldCD is attached to OnGoldCDChanged, so UnsubscribeCDTimeEvent removes it
    /// only once; the soul flag below does the same for UpdateSoulCD.
    /// </summary>
    private bool _isRegistGoldTime = false;
    private bool _isRegistSoulTime = false;

    private void Awake()
    {
        // If any required binding is missing, the panel logs a warning in debug builds and returns
        // before subscribing to anything, so no button or manager event will reach it. The first
        // and other single-soul tags are not checked here; UpdatePanel tests them for null
        // instead.
        if (labGoldCountReward == null || labGoldFreeCount == null || labGoldCost == null || labGoldCostTen == null ||
            labSoulCountReward == null || labSoulFreeTime == null || labSoulCost == null || labSoulCostTen == null || labSpecialCost == null ||
            btnGold == null || btnGoldTen == null || btnSoul == null || btnSoulTen == null || btnSpecial == null ||
            goldSpecCharacterPortrait == null || firstSoulTenSpr == null || otherSoulTenSpr == null || goldSpecCharacter == null ||
            goldTenDiscountObj == null || goldTenPreferentialObj == null || labGoldTenDiscount == null ||
            soulTenDiscountObj == null || soulTenPreferentialObj == null || labSoulTenDiscount == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("LotteryPanel bind error");
            }
            return;
        }

        // OpenClosePanel must be on the same object. Opening refreshes the whole panel, and
        // closing detaches the cooldown handlers.
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        _openClosePanel.OnCloseStartEvent += OnCloseStart;

        EventDelegate.Add(btnGold.onClick, OnBuyByGold);
        EventDelegate.Add(btnGoldTen.onClick, OnBuyTenByGold);
        EventDelegate.Add(btnSoul.onClick, OnBuyBySoul);
        EventDelegate.Add(btnSoulTen.onClick, OnBuyTenBySoul);
        EventDelegate.Add(btnSpecial.onClick, OnBuySpecial);

        // These subscriptions last for the object's lifetime and are removed in OnDestroy.
        LotteryMgr lotteryMgr = Singleton<GameManager>.Instance.Lottery;
        lotteryMgr.OnLotteryInfoChanged += UpdatePanel;
        lotteryMgr.OnLotteryRewardEvent += OnLotteryReward;
        lotteryMgr.OnGoldSpecialRewardChangeEvent += OnGoldSpecialRewardChange;
        lotteryMgr.OnLotteryDiscountChangeEvent += OnLotteryDiscountChange;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += PlayerAttributeChanged;
    }

    private void Start()
    {
        LotteryMgr lotterMgr = Singleton<GameManager>.Instance.Lottery;
        // The ten-draw and special prices are written once here; later ten-draw price changes
        // arrive through OnLotteryDiscountChange.
        labGoldCostTen.text = string.Format(LanUtil.GetLanStr(2004), lotterMgr.GoldTenCost);
        labSoulCostTen.text = string.Format(LanUtil.GetLanStr(2004), lotterMgr.SoulTenCost);
        labSpecialCost.text = string.Format(LanUtil.GetLanStr(2004), lotterMgr.SpecialCost);

        UpdatePortrait();

        SetGoldCharacterStatus();
    }

    /// <summary>
    /// Shows the character named by GoldBoxSpecialCharacter in lottery setting 1. If no character
    /// config matches, the current portrait is left unchanged.
    /// </summary>
    private void UpdatePortrait()
    {
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        LotterySetting setting = configMgr.Lottery.GetConfigById(1);
        CharacterConfig config = configMgr.Character.GetConfigById(setting.GoldBoxSpecialCharacter);
        if (config != null)
        {
            goldSpecCharacterPortrait.SetPortrait(PortraitController.ResourceConfigType.CharacterResourceConfig, ResourceConfig.ResourceType.None,
                config.ResourceId, 0, 0, false);
        }
    }

    /// <summary>
    /// Removes the manager and player subscriptions made in Awake. GameManager may already be gone
    /// during shutdown, so it is checked first.
    /// </summary>
    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            LotteryMgr lotteryMgr = gameMgr.Lottery;
            lotteryMgr.OnLotteryInfoChanged -= UpdatePanel;
            lotteryMgr.OnLotteryRewardEvent -= OnLotteryReward;
            lotteryMgr.OnGoldSpecialRewardChangeEvent -= OnGoldSpecialRewardChange;
            lotteryMgr.OnLotteryDiscountChangeEvent -= OnLotteryDiscountChange;
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= PlayerAttributeChanged;
        }

        UnsubscribeCDTimeEvent();
    }

    /// <summary>
    /// Picks how the result is shown. If the reward panel is already open (for example after its
    /// retry button), or the draw was Gold or TenGold, the panel is opened at once; Soul, TenSoul
    /// and Special draws go through ShowRewardEffect first.
    /// </summary>
    private void OnLotteryReward()
    {
        LotteryMgr lotterMgr = Singleton<GameManager>.Instance.Lottery;
        if (Singleton<UIManager>.Instance.IsPanelOpend(PanelType.LotteryRewardPanel))
        {
            ShowRewardPanel();
        }
        else if (lotterMgr.LastType == LotteryType.Gold || lotterMgr.LastType == LotteryType.TenGold)
        {
            ShowRewardPanel();
        }
        else
        {
            ShowRewardEffect();
        }
    }

    private void ShowRewardEffect()
    {
        LotteryType lastLotteryType = Singleton<GameManager>.Instance.Lottery.LastType;

        // Cancelling the previous timer keeps an earlier pending draw from opening the reward
        // panel a second time.
        if (_effectTimer != null)
        {
            _effectTimer.Cancel();
            _effectTimer = null;
        }

        if (lastLotteryType == LotteryType.Soul)
        {
            soulEffect.ForcePlayEffect();
            // The delay uses unscaled time, so it still elapses when the game's time scale
            // changes. For example, with btnSoulEffectTime 0.1 the reward panel opens a tenth of a
            // second after the effect starts.
            _effectTimer = Singleton<TimerEventMgr>.Instance.Add(btnSoulEffectTime, ShowRewardPanel, TimeType.Unscaled);
        }
        else if (lastLotteryType == LotteryType.TenSoul)
        {
            soulTenEffect.ForcePlayEffect();
            _effectTimer = Singleton<TimerEventMgr>.Instance.Add(btnSoulTenEffectTime, ShowRewardPanel, TimeType.Unscaled);
        }
        else if (lastLotteryType == LotteryType.Special)
        {
            specialEffect.ForcePlayEffect();
            _effectTimer = Singleton<TimerEventMgr>.Instance.Add(btnSpecialEffectTime, ShowRewardPanel, TimeType.Unscaled);
        }
        // The input mask blocks clicks during the delay, and ShowRewardPanel closes it.
        Singleton<UIManager>.Instance.OpenPanel(PanelType.InputMaskPanel, false);
    }

    private void ShowRewardPanel()
    {
        // This is reached either from the timer or directly, so the stored timer is dropped; there
        // is nothing left to cancel.
        _effectTimer = null;

        UIManager uiMgr = Singleton<UIManager>.Instance;
        // The reward list is handed over only when OpenPanel reports success. The input mask is
        // closed in both cases, so the screen does not stay locked.
        if (uiMgr.OpenPanel(PanelType.LotteryRewardPanel, false))
        {
            OpenClosePanel panel = uiMgr.GetPanel(PanelType.LotteryRewardPanel);
            LotteryRewardPanel rewardPanel = panel.GetComponent<LotteryRewardPanel>();
            List<LotteryRewardItem> itemList = Singleton<GameManager>.Instance.Lottery.RewardItems;
            rewardPanel.UpdateReward(itemList);
        }

        uiMgr.ClosePanel(PanelType.InputMaskPanel);
    }

    /// <summary>
    /// The cooldown handlers are attached here, so the countdown labels tick only while the panel
    /// is open.
    /// </summary>
    private void OnPanelStartOpen(object param)
    {
        UpdatePanel();
        SubscribeCDTimeEvent();
        SetGoldCharacterStatus();
    }

    private void OnCloseStart()
    {
        UnsubscribeCDTimeEvent();
    }

    private void SubscribeCDTimeEvent()
    {
        LotteryMgr lotteryMgr = Singleton<GameManager>.Instance.Lottery;
        lotteryMgr.OnGoldCDChanged += UpdateGoldCD;
        _isRegistGoldTime = true;
        lotteryMgr.OnSoulCDChanged += UpdateSoulCD;
        _isRegistSoulTime = true;
    }

    /// <summary>
    /// The flags keep a handler from being removed when it was never added. When GameManager is
    /// null, the method returns without resetting them.
    /// </summary>
    private void UnsubscribeCDTimeEvent()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr == null)
        {
            return;
        }

        if (_isRegistGoldTime)
        {
            gameMgr.Lottery.OnGoldCDChanged -= UpdateGoldCD;
        }
        _isRegistGoldTime = false;
        if (_isRegistSoulTime)
        {
            gameMgr.Lottery.OnSoulCDChanged -= UpdateSoulCD;
        }
        _isRegistSoulTime = false;
    }

    /// <summary>
    /// Looks up the portrait for a resource id and stage. The atlas comes from the config file
    /// returned through the out parameter, and the sprite is left as is when no resource matches.
    /// </summary>
    private void SetCharacterPortrait(UISprite sprite, int resourceId, int stage)
    {
        CharacterResourceConfig resourceConfigFile = null;
        CharacterResourceConfig.CharacterResource resource = CharacterResourceConfig.GetResource(resourceId, stage, out resourceConfigFile);
        if (resource != null)
        {
            UIAtlas atlas = resourceConfigFile.PortraitAtlas;
            sprite.atlas = atlas;
            sprite.spriteName = resource.portrait;
            sprite.MakePixelPerfect();
        }
    }

    private void UpdatePanel()
    {
        LotteryMgr lotteryMgr = Singleton<GameManager>.Instance.Lottery;
        UpdateGoldCost();
        UpdateSoulCost();

        // The label counts the draws left in the current block of ten. For example, ALotteryCount
        // 23 gives num 3 and shows 7 remaining, while 20 gives 0 and uses text 2805 instead.
        int num = lotteryMgr.LotteryInfo.ALotteryCount % 10;
        if (num == 0)
        {
            labGoldCountReward.text = LanUtil.GetLanStr(2805);
        }
        else
        {
            labGoldCountReward.text = string.Format(LanUtil.GetLanStr(2804), (10 - num));
        }
        num = lotteryMgr.LotteryInfo.BLotteryCount % 10;
        if (num == 0)
        {
            labSoulCountReward.text = LanUtil.GetLanStr(2807);
        }
        else
        {
            labSoulCountReward.text = string.Format(LanUtil.GetLanStr(2806), (10 - num));
        }

        // SilverTenFirst and BFirstTime are treated as 1/0 flags; any other value hides both tags
        // of the pair.
        firstSoulTenSpr.SetActive(lotteryMgr.LotteryInfo.SilverTenFirst == 1);
        otherSoulTenSpr.SetActive(lotteryMgr.LotteryInfo.SilverTenFirst == 0);

        if (firstSoulOneSpr != null)
        {
            firstSoulOneSpr.SetActive(lotteryMgr.LotteryInfo.BFirstTime == 1);
        }
        if (otherSoulOneSpr != null)
        {
            otherSoulOneSpr.SetActive(lotteryMgr.LotteryInfo.BFirstTime == 0);
        }

        // A discount number of exactly 10000 shows the preferential tag instead of the discount
        // label. Otherwise the value is scaled for display, for example 8000 × 0.0001 × 10 = 8.0.
        // Here the float is passed as is, so 8500 shows as 8.5.
        if (lotteryMgr.GoldTenDiscountNum == 10000)
        {
            goldTenDiscountObj.gameObject.SetActive(false);
            goldTenPreferentialObj.gameObject.SetActive(true);
        }
        else
        {
            goldTenDiscountObj.gameObject.SetActive(true);
            goldTenPreferentialObj.gameObject.SetActive(false);
            labGoldTenDiscount.text = string.Format(LanUtil.GetLanStr(101005), lotteryMgr.GoldTenDiscountNum * 0.0001f * 10f);
        }

        // The soul ten-draw discount follows the same rule and scaling as the gold one.
        if (lotteryMgr.SoulTenDiscountNum == 10000)
        {
            soulTenDiscountObj.gameObject.SetActive(false);
            soulTenPreferentialObj.gameObject.SetActive(true);
        }
        else
        {
            soulTenDiscountObj.gameObject.SetActive(true);
            soulTenPreferentialObj.gameObject.SetActive(false);
            labSoulTenDiscount.text = string.Format(LanUtil.GetLanStr(101005), lotteryMgr.SoulTenDiscountNum * 0.0001f * 10f);
        }
    }

    /// <summary>
    /// Chooses between three states of the single gold draw: off cooldown with free draws left, off
    /// cooldown with none left, or on cooldown.
    /// </summary>
    private void UpdateGoldCost()
    {
        LotteryMgr lotterMgr = Singleton<GameManager>.Instance.Lottery;
        // defaultStringBuilder is shared, so it is cleared right before use in the free-count
        // branch.
        var sb = Global.defaultStringBuilder;
        LotterySetting setting = Singleton<ConfigManager>.Instance.Lottery.GetConfigById(1);
        int goldCount = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold;
        int goldCost = lotterMgr.GoldCost;
        if (lotterMgr.NextGoldCD <= 0f)
        {
            // With no free draws left, the free label shows text 2801 and the price is colored by
            // whether the player's gold covers it.
            if (lotterMgr.FreeCount == 0)
            {
                labGoldFreeCount.text = LanUtil.GetLanStr(2801);
                labGoldCost.text = string.Format(LanUtil.GetLanStr(2004), goldCost);
                labGoldCost.color = goldCount >= goldCost ?
                    Singleton<ColorConfig>.Instance.GetEnabledColor() : Singleton<ColorConfig>.Instance.GetDisabledColor();
            }
            else
            {
                sb.Clear();
                // Shows the remaining free draws against the configured total; for example,
                // FreeCount 2 and CopperBoxFreeTimes 5 give "2/5", and the cost label shows the
                // free text.
                labGoldFreeCount.text = sb.AppendNumber(lotterMgr.FreeCount).Append("/").AppendNumber(setting.CopperBoxFreeTimes).ToString();
                labGoldCost.text = LanUtil.GetLanStr(2803);
                labGoldCost.color = Singleton<ColorConfig>.Instance.GetEnabledColor();
            }
        }
        else
        {
            // During the cooldown, the free-count label shows the countdown and the draw is priced
            // normally.
            UpdateGoldCD(lotterMgr.NextGoldCD);
            labGoldCost.text = string.Format(LanUtil.GetLanStr(2004), goldCost);
            labGoldCost.color = goldCount >= goldCost ?
                Singleton<ColorConfig>.Instance.GetEnabledColor() : Singleton<ColorConfig>.Instance.GetDisabledColor();
        }

        // The ten-draw price is recolored on every refresh because the player's gold may have
        // changed.
        labGoldCostTen.color = goldCount >= lotterMgr.GoldTenCost ?
            Singleton<ColorConfig>.Instance.GetEnabledColor() : Singleton<ColorConfig>.Instance.GetDisabledColor();
    }

    /// <summary>
    /// Called each time the manager reports a new gold cooldown. A positive value is formatted as a
    /// countdown; zero or less means it ran out, so the whole gold cost display is rebuilt.
    /// </summary>
    private void UpdateGoldCD(float cd)
    {
        if (cd > 0)
        {
            labGoldFreeCount.text = string.Format(LanUtil.GetLanStr(2802), cd.TimeToString2());
        }
        else
        {
            UpdateGoldCost();
        }
    }

    /// <summary>
    /// Unlike gold, the single soul draw is free whenever NextSoulCD is zero or less, with no
    /// count, and the countdown label is hidden then. The ten-draw and special prices are also
    /// colored here because both are compared against soul.
    /// </summary>
    private void UpdateSoulCost()
    {
        LotteryMgr lotterMgr = Singleton<GameManager>.Instance.Lottery;
        PlayerBaseInfo info = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
        int soulCount = info.Soul;
        if (lotterMgr.NextSoulCD > 0)
        {
            UpdateSoulCD(lotterMgr.NextSoulCD);
            int cost = lotterMgr.SoulCost;
            labSoulCost.text = string.Format(LanUtil.GetLanStr(2004), cost);
            labSoulFreeTime.gameObject.SetActive(true);
            labSoulCost.color = soulCount >= cost ?
                Singleton<ColorConfig>.Instance.GetEnabledColor() : Singleton<ColorConfig>.Instance.GetDisabledColor();
        }
        else
        {
            labSoulCost.text = LanUtil.GetLanStr(2803);
            labSoulFreeTime.gameObject.SetActive(false);
            labSoulCost.color = Singleton<ColorConfig>.Instance.GetEnabledColor();
        }

        labSoulCostTen.color = soulCount >= lotterMgr.SoulTenCost ?
            Singleton<ColorConfig>.Instance.GetEnabledColor() : Singleton<ColorConfig>.Instance.GetDisabledColor();
        labSpecialCost.color = soulCount >= lotterMgr.SpecialCost ?
            Singleton<ColorConfig>.Instance.GetEnabledColor() : Singleton<ColorConfig>.Instance.GetDisabledColor();
    }

    /// <summary>
    /// Same pattern as UpdateGoldCD: tick the countdown, or rebuild the soul display once it
    /// reaches zero.
    /// </summary>
    private void UpdateSoulCD(float cd)
    {
        if (cd > 0)
        {
            labSoulFreeTime.text = string.Format(LanUtil.GetLanStr(2802), cd.TimeToString2());
        }
        else
        {
            UpdateSoulCost();
        }
    }

    /// <summary>
    /// A single gold draw counts as started when the result is OK or Free; any other result brings
    /// up the gold exchange notice.
    /// </summary>
    private void OnBuyByGold()
    {
        StartLotteryResult result = Singleton<GameManager>.Instance.Lottery.StartLottery(LotteryType.Gold);
        if (result != StartLotteryResult.OK && result != StartLotteryResult.Free)
        {
            Singleton<AlertMgr>.Instance.NoticeExchangeGold();
        }
    }
    
    /// <summary>
    /// Only OK counts as started here; unlike the single draw, Free is not accepted.
    /// </summary>
    private void OnBuyTenByGold()
    {
        StartLotteryResult result = Singleton<GameManager>.Instance.Lottery.StartLottery(LotteryType.TenGold);
        if (result != StartLotteryResult.OK)
        {
            Singleton<AlertMgr>.Instance.NoticeExchangeGold();
        }
    }

    /// <summary>
    /// Checks first, then acts. A free draw starts immediately; a paid one asks for confirmation
    /// showing its soul price and starts only from EnterSoulLottery. Any other result brings up the
    /// soul recharge notice.
    /// </summary>
    private void OnBuyBySoul()
    {
        LotteryMgr lotteryMgr = Singleton<GameManager>.Instance.Lottery;
        StartLotteryResult result = lotteryMgr.CanStartLottery(LotteryType.Soul);
        if (result == StartLotteryResult.Free)
        {
            lotteryMgr.StartLottery(LotteryType.Soul);
        }
        else if (result == StartLotteryResult.OK)
        {
            string box = string.Format(LanUtil.GetLanStr(2815), lotteryMgr.SoulCost);

            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(box, EnterSoulLottery, null, null, true);
        }
        else
        {
            Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
        }
    }

    /// <summary>
    /// Callback of the confirmation dialog; a "no" answer does nothing.
    /// </summary>
    private void EnterSoulLottery(bool yesOrNo)
    {
        if (yesOrNo)
        {
            Singleton<GameManager>.Instance.Lottery.StartLottery(LotteryType.Soul);
        }
    }

    /// <summary>
    /// Only an OK check leads to the confirmation dialog; every other result, Free included, brings
    /// up the recharge notice.
    /// </summary>
    private void OnBuyTenBySoul()
    {
        LotteryMgr lotteryMgr = Singleton<GameManager>.Instance.Lottery;
        StartLotteryResult result = lotteryMgr.CanStartLottery(LotteryType.TenSoul);
        if (result == StartLotteryResult.OK)
        {
            string box = string.Format(LanUtil.GetLanStr(2815), lotteryMgr.SoulTenCost);

            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(box, EnterTenSoulLottery, null, null, true);
        }
        else
        {
            Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
        }
    }

    private void EnterTenSoulLottery(bool yesOrNo)
    {
        if (yesOrNo)
        {
            Singleton<GameManager>.Instance.Lottery.StartLottery(LotteryType.TenSoul);
        }
    }

    /// <summary>
    /// The special draw starts without a confirmation dialog, and any result but OK brings up the
    /// soul recharge notice.
    /// </summary>
    private void OnBuySpecial()
    {
        LotteryMgr lotteryMgr = Singleton<GameManager>.Instance.Lottery;
        StartLotteryResult result = lotteryMgr.StartLottery(LotteryType.Special);
        if (result != StartLotteryResult.OK)
        {
            Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
        }
    }

    /// <summary>
    /// Skipped when LotteryMgr reports the lottery as not open. Only gold and soul changes recolor
    /// prices; other attributes are ignored.
    /// </summary>
    private void PlayerAttributeChanged(PlayerAttributeType type, int changeValue)
    {
        if(!Singleton<GameManager>.Instance.Lottery.IsLotteryOpen)
        {
            return;
        }

        if (type == PlayerAttributeType.Gold)
        {
            UpdateGoldCost();
        }
        else if (type == PlayerAttributeType.Soul)
        {
            UpdateSoulCost();
        }
    }

    /// <summary>
    /// Ignored while the panel is closed, because opening it calls SetGoldCharacterStatus anyway.
    /// </summary>
    private void OnGoldSpecialRewardChange()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        SetGoldCharacterStatus();
    }

    /// <summary>
    /// Shows or hides the special-character block according to GoldSpecialRewardStatus, then
    /// repositions the grid so the remaining elements close the gap.
    /// </summary>
    private void SetGoldCharacterStatus()
    {
        LotteryMgr lotterryMgr = Singleton<GameManager>.Instance.Lottery;
        if (!lotterryMgr.GoldSpecialRewardStatus)
        {
            goldSpecCharacter.gameObject.SetActive(false);
        }
        else
        {
            goldSpecCharacter.gameObject.SetActive(true);
            UpdatePortrait();
        }

        uiGrid.Reposition();
    }

    /// <summary>
    /// Closes this panel through the scene's UI manager; nothing happens when the scene has no such
    /// manager.
    /// </summary>
    public void OnOpenMainPanel()
    {
        var uiManager = SceneSingleton<MainSceneUIManager>.Instance;
        if(uiManager != null)
        {
            uiManager.ClosePanel(PanelType.LotteryPanel);
        }
    }

    public void OnOpenCopperCharacterPreview()
    {
        OpenLotteryCharacterPreviewPanel(Character.CharacterQualityType.Copper);
    }

    public void OnOpenSilverCharacterPreview()
    {
        OpenLotteryCharacterPreviewPanel(Character.CharacterQualityType.Silver);
    }

    public void OnOpenGoldCharacterPreview()
    {
        OpenLotteryCharacterPreviewPanel(Character.CharacterQualityType.Gold);
    }

    /// <summary>
    /// Opens the character preview with the lottery system type and the chosen quality, so the
    /// three public preview handlers differ only in quality.
    /// </summary>
    private void OpenLotteryCharacterPreviewPanel(Character.CharacterQualityType type)
    {
        CharacterShowPanel.PreviewType pType = new CharacterShowPanel.PreviewType() { systemType = SystemType.Lottery, qualityType = type };
        Singleton<UIManager>.Instance.OpenPanel(PanelType.CharacterShowPanel, false, pType);
    }

    /// <summary>
    /// Ignored while the panel is closed. Only TenGold and TenSoul discounts are handled; other
    /// types change nothing.
    /// </summary>
    private void OnLotteryDiscountChange(LotteryType type)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        if (type == LotteryType.TenGold)
        {
            UpdateTenGoldCost();
        }
        else if (type == LotteryType.TenSoul)
        {
            UpdateTenSoulCost();
        }
    }

    /// <summary>
    /// Rewrites the ten-draw gold price, recolors it against current gold and resets the discount
    /// tags. Unlike UpdatePanel, the shown discount goes through MathUtil.RoundToInt; for example,
    /// 8000 gives 8.
    /// </summary>
    private void UpdateTenGoldCost()
    {
        LotteryMgr lotteryMgr = Singleton<GameManager>.Instance.Lottery;
        int goldTenCost = lotteryMgr.GoldTenCost;
        labGoldCostTen.text = string.Format(LanUtil.GetLanStr(2004), goldTenCost);
        int goldCount = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold;
        labGoldCostTen.color = goldCount >= goldTenCost ?
            Singleton<ColorConfig>.Instance.GetEnabledColor() : Singleton<ColorConfig>.Instance.GetDisabledColor();

        if (lotteryMgr.GoldTenDiscountNum == 10000)
        {
            goldTenDiscountObj.gameObject.SetActive(false);
            goldTenPreferentialObj.gameObject.SetActive(true);
        }
        else
        {
            goldTenDiscountObj.gameObject.SetActive(true);
            goldTenPreferentialObj.gameObject.SetActive(false);
            labGoldTenDiscount.text = string.Format(LanUtil.GetLanStr(101005), MathUtil.RoundToInt(lotteryMgr.GoldTenDiscountNum * 0.0001f * 10f));
        }
    }

    /// <summary>
    /// Soul counterpart of UpdateTenGoldCost, recolored against the player's soul.
    /// </summary>
    private void UpdateTenSoulCost()
    {
        LotteryMgr lotteryMgr = Singleton<GameManager>.Instance.Lottery;
        int soulTenCost = lotteryMgr.SoulTenCost;
        labSoulCostTen.text = string.Format(LanUtil.GetLanStr(2004), soulTenCost);
        int soulCount = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul;
        labSoulCostTen.color = soulCount >= soulTenCost ?
            Singleton<ColorConfig>.Instance.GetEnabledColor() : Singleton<ColorConfig>.Instance.GetDisabledColor();

        if (lotteryMgr.SoulTenDiscountNum == 10000)
        {
            soulTenDiscountObj.gameObject.SetActive(false);
            soulTenPreferentialObj.gameObject.SetActive(true);
        }
        else
        {
            soulTenDiscountObj.gameObject.SetActive(true);
            soulTenPreferentialObj.gameObject.SetActive(false);
            labSoulTenDiscount.text = string.Format(LanUtil.GetLanStr(101005), MathUtil.RoundToInt(lotteryMgr.SoulTenDiscountNum * 0.0001f * 10f));
        }
    }
}
