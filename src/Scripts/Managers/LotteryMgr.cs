/*
 * Holds the lottery state sent by the server, works out prices and free draws from it, and sends
 * draw requests. Each info message replaces the state and turns the relative free-draw waits into
 * absolute times on Time.realtimeSinceStartup. It also starts a countdown timer and raises change
 * events by comparing the new state with the previous one. Draw results arrive separately and
 * replace the reward list. The open flag is set from the player's level at the first start, and
 * again at level changes while the lottery is still closed. It is cleared on logout.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 祈愿：铜钱祈愿(单抽、十连)、灵魂祈愿(单抽、十连)和宝箱祈愿，消耗取自祈愿配置(LotterySetting)。
/// 铜钱单抽每天有几次免费(间隔冷却)，灵魂单抽冷却后免费一次；十连抽按服务器给的折扣(万分比)计价。
/// 祈愿信息(次数、免费次数和冷却、首抽标记、宝箱必得武将、折扣)来自服务器(ResLotteryInfoMessage)，
/// 抽到的物品也由服务器发来(ResLotteryRewardMessage)，物品进背包(ItemMgr)。玩家等级到了 NeedLevel 才开启。
/// </summary>
public class LotteryMgr : GameSystem
{
    /// <summary>
    /// Wraps the single price returned by GetCostInfo; a type that GetCostInfo doesn't list leaves
    /// it at 0.
    /// </summary>
    public struct CostInfo
    {
        public int cost;
    }

    private LotteryInfo _lotteryInfo = new LotteryInfo();
    private List<LotteryRewardItem> _rewardItems = new List<LotteryRewardItem>();
    private LotteryType _lastType;
    private bool _isLotteryOpen;
    private float _goldFreeTime;       // 可以免费铜钱祈愿的时刻(Time.realtimeSinceStartup)
    private float _soulFreeTime;       // 可以免费灵魂祈愿的时刻
    /// <summary>
    /// True while a countdown event for that currency still has to be sent; OnCDTimer clears it
    /// after sending 0.
    /// </summary>
    private bool _isGoldCounting;
    private bool _isSoulCounting;
    private TimerEvent _cdTimer;

    public event Callback OnLotteryInfoChanged;
    public event Callback OnLotteryRewardEvent;
    public event Callback OnGoldSpecialRewardChangeEvent;
    public event Callback<LotteryType> OnLotteryDiscountChangeEvent;
    public event Callback<float> OnGoldCDChanged;     // 剩余秒数，每秒一次，到 0 为止
    public event Callback<float> OnSoulCDChanged;

    public override void Init()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResLotteryInfoMessage += OnResLotteryInfo;
        protocol.OnResLotteryRewardMessage += OnResLotteryReward;
        Singleton<GameManager>.Instance.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
    }

    public override void Destroy()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            net.Protocol.OnResLotteryInfoMessage -= OnResLotteryInfo;
            net.Protocol.OnResLotteryRewardMessage -= OnResLotteryReward;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
    }

    public override void OnStart(bool isInit)
    {
        if (isInit)
        {
            _isLotteryOpen = false;
            UpdateOpenState();
        }
    }

    public override void OnLogout()
    {
        // Fresh objects replace the old ones instead of clearing them, so this reset does not
        // change an info or reward list a caller still holds.
        _lotteryInfo = new LotteryInfo();
        _rewardItems = new List<LotteryRewardItem>();
        _isLotteryOpen = false;
        StopCDTimer();
    }

    #region 属性

    public LotteryInfo LotteryInfo
    {
        get { return _lotteryInfo; }
    }

    public List<LotteryRewardItem> RewardItems
    {
        get { return _rewardItems; }
    }

    /// <summary>最近一次抽到物品的祈愿类型</summary>
    public LotteryType LastType
    {
        get { return _lastType; }
    }

    public bool IsLotteryOpen
    {
        get { return _isLotteryOpen; }
    }

    /// <summary>下一次宝箱祈愿是否必得指定武将(LotterySetting.GoldBoxSpecialCharacter)</summary>
    public bool GoldSpecialRewardStatus
    {
        get { return _lotteryInfo.GoldSpecialReward == 1; }
    }

    /// <summary>今天剩余的免费铜钱祈愿次数</summary>
    public int FreeCount
    {
        get { return _lotteryInfo.GoldFreeCount; }
    }

    /// <summary>距下次免费铜钱祈愿的秒数</summary>
    public float NextGoldCD
    {
        // Clamped at 0 so a deadline that has passed reads as ready rather than negative.
        get { return Mathf.Max(0f, _goldFreeTime - Time.realtimeSinceStartup); }
    }

    /// <summary>距下次免费灵魂祈愿的秒数</summary>
    public float NextSoulCD
    {
        get { return Mathf.Max(0f, _soulFreeTime - Time.realtimeSinceStartup); }
    }

    /// <summary>十连抽折扣(万分比，10000 为不打折)</summary>
    public int GoldTenDiscountNum
    {
        get { return _lotteryInfo.GoldTenDiscount; }
    }

    public int SoulTenDiscountNum
    {
        get { return _lotteryInfo.SoulTenDiscount; }
    }

    public int GoldCost
    {
        get { return Setting.CopperBoxMoneyCost; }
    }

    public int GoldTenCost
    {
        get { return GetDiscountCost(Setting.CopperBoxTenTimesCost, GoldTenDiscountNum); }
    }

    public int SoulCost
    {
        get { return Setting.SilverBoxSoulCost; }
    }

    public int SoulTenCost
    {
        get { return GetDiscountCost(Setting.SilverBoxTenTimesCost, SoulTenDiscountNum); }
    }

    public int SpecialCost
    {
        get { return Setting.GoldBoxSoulCost; }
    }

    #endregion

    private static LotterySetting Setting
    {
        get { return Singleton<ConfigManager>.Instance.Lottery.GetConfigById(1); }
    }

    /// <summary>十连抽的价格：原价按折扣(万分比)计</summary>
    public static int GetDiscountCost(int cost, int discount)
    {
        // Multiplied in long so cost × discount can't overflow int, and the result is truncated
        // toward zero. Example: a cost of 2800 at 8000 gives 2240, and 999 at 8500 gives 849.
        return (int)((long)cost * discount / 10000);
    }

    /// <summary>某种祈愿的价格(不计免费)</summary>
    public CostInfo GetCostInfo(LotteryType type)
    {
        CostInfo info = new CostInfo();
        switch (type)
        {
            case LotteryType.Gold:
                info.cost = GoldCost;
                break;
            case LotteryType.TenGold:
                info.cost = GoldTenCost;
                break;
            case LotteryType.Soul:
                info.cost = SoulCost;
                break;
            case LotteryType.TenSoul:
                info.cost = SoulTenCost;
                break;
            case LotteryType.Special:
                info.cost = SpecialCost;
                break;
        }
        return info;
    }

    /// <summary>能否祈愿：单抽可以免费时为 Free，货币不够时为 NotGold / NotSoul</summary>
    public StartLotteryResult CanStartLottery(LotteryType type)
    {
        if (!_isLotteryOpen)
        {
            return StartLotteryResult.NotOpen;
        }

        // The free checks come before the price, so a free draw is allowed even with no currency.
        // A copper single draw needs both a daily free count and an elapsed cooldown; a soul
        // single draw needs only the cooldown.
        if (type == LotteryType.Gold && FreeCount > 0 && NextGoldCD <= 0f)
        {
            return StartLotteryResult.Free;
        }
        if (type == LotteryType.Soul && NextSoulCD <= 0f)
        {
            return StartLotteryResult.Free;
        }

        PlayerBaseInfo info = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
        int cost = GetCostInfo(type).cost;
        // Only the two copper draws are paid in copper; every other type, including Special, is
        // checked against soul.
        if (type == LotteryType.Gold || type == LotteryType.TenGold)
        {
            return info.Gold >= cost ? StartLotteryResult.Success : StartLotteryResult.NotGold;
        }
        return info.Soul >= cost ? StartLotteryResult.Success : StartLotteryResult.NotSoul;
    }

    /// <summary>祈愿：能祈愿时向服务器请求</summary>
    public StartLotteryResult StartLottery(LotteryType type)
    {
        StartLotteryResult result = CanStartLottery(type);
        // Nothing is sent on any other result; the caller gets the reason back.
        if (result == StartLotteryResult.Success || result == StartLotteryResult.Free)
        {
            ReqStartLotteryMessage msg = new ReqStartLotteryMessage();
            msg.Type = (int)type;
            Singleton<UnityNetWork>.Instance.SendMessage(msg);
        }
        return result;
    }

    /// <summary>抽到的魂魄是否够这个武将觉醒(武将配置的 PiecesCount)</summary>
    public static bool IsEnoughSoulPieces(int itemId, int count)
    {
        CharacterConfigs configs = Singleton<ConfigManager>.Instance.Character;
        int charId = configs.GetSoulPieceCharacterId(itemId);
        // 0 means the item maps to no character.
        if (charId == 0)
        {
            return false;
        }
        return count >= configs.GetConfigById(charId).PiecesCount;
    }

    private void OnResLotteryInfo(Message message)
    {
        LotteryInfo info = ((ResLotteryInfoMessage)message).LotteryInfo;
        // Kept so the change events fire only for fields that actually differ; after logout the
        // comparison is with a default LotteryInfo.
        LotteryInfo old = _lotteryInfo;
        _lotteryInfo = info;
        // The server sends remaining seconds, and adding the current time turns them into a
        // deadline. Example: at 100s with 30 seconds left, _goldFreeTime is 130, and NextGoldCD
        // reads 10 at 120s.
        _goldFreeTime = Time.realtimeSinceStartup + info.GoldFreeTime;
        _soulFreeTime = Time.realtimeSinceStartup + info.SoulFreeTime;
        StartCDTimer();

        // Events fire after the new state is stored, so handlers read the updated values.
        if (OnLotteryInfoChanged != null)
        {
            OnLotteryInfoChanged();
        }
        if (old.GoldSpecialReward != info.GoldSpecialReward && OnGoldSpecialRewardChangeEvent != null)
        {
            OnGoldSpecialRewardChangeEvent();
        }
        if (OnLotteryDiscountChangeEvent != null)
        {
            if (old.GoldTenDiscount != info.GoldTenDiscount)
            {
                OnLotteryDiscountChangeEvent(LotteryType.TenGold);
            }
            if (old.SoulTenDiscount != info.SoulTenDiscount)
            {
                OnLotteryDiscountChangeEvent(LotteryType.TenSoul);
            }
        }
    }

    private void OnResLotteryReward(Message message)
    {
        ResLotteryRewardMessage msg = (ResLotteryRewardMessage)message;
        _lastType = (LotteryType)msg.Type;
        // Replaced on each reply, not accumulated.
        _rewardItems = msg.GetRewardItems();
        if (OnLotteryRewardEvent != null)
        {
            OnLotteryRewardEvent();
        }
    }

    // 冷却中每秒发出剩余时间，冷却结束时发出 0
    private void StartCDTimer()
    {
        // Flags are recomputed on every info message; an existing timer is kept and picks up the
        // new flags.
        _isGoldCounting = NextGoldCD > 0f;
        _isSoulCounting = NextSoulCD > 0f;
        if (_cdTimer == null && (_isGoldCounting || _isSoulCounting))
        {
            _cdTimer = Singleton<TimerEventMgr>.Instance.Add(1f, OnCDTimer, 0, TimeType.Unscaled);
        }
    }

    private void OnCDTimer()
    {
        if (_isGoldCounting)
        {
            // A currency whose deadline has passed sends one final 0 and then stops. Example: with
            // 2.5s left, successive ticks send 1.5, 0.5, then 0.
            float cd = NextGoldCD;
            _isGoldCounting = cd > 0f;
            if (OnGoldCDChanged != null)
            {
                OnGoldCDChanged(cd);
            }
        }
        if (_isSoulCounting)
        {
            float cd = NextSoulCD;
            _isSoulCounting = cd > 0f;
            if (OnSoulCDChanged != null)
            {
                OnSoulCDChanged(cd);
            }
        }
        // The timer is cancelled and nulled once both countdowns are done, so the next info
        // message can create a new one.
        if (!_isGoldCounting && !_isSoulCounting)
        {
            StopCDTimer();
        }
    }

    private void StopCDTimer()
    {
        if (_cdTimer != null)
        {
            _cdTimer.Cancel();
            _cdTimer = null;
        }
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        // Once open, level changes are ignored; the lottery only becomes closed again on logout.
        if (_isLotteryOpen || type != PlayerAttributeType.Level)
        {
            return;
        }

        UpdateOpenState();
    }

    private void UpdateOpenState()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Unlock is only ever reported as true; while the lottery is closed, nothing is sent to
        // the unlock manager.
        _isLotteryOpen = gameMgr.MainPlayer.PlayerInfo.PlayerLevel >= Setting.NeedLevel;
        if (_isLotteryOpen)
        {
            gameMgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Lottery, true);
        }
    }
}
