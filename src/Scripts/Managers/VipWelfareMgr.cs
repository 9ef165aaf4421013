/*
 * Tracks whether today's VIP welfare has been claimed and exposes the reward list for the player's
 * current VIP level. The claimed flag comes only from ResVipWelfareInfoMessage;
 * RequestVipWelfareReward just sends the request and waits for that message. VIP level changes
 * reported by VipMgr are passed on as reward-list and claimability events.
 */
using System.Collections.Generic;

/// <summary>
/// VIP 福利：VIP 玩家每天可以领一次当前 VIP 等级的福利(VIP 表的 VipGift)；VIP 0 看到的是 VIP 1 的福利。
/// 今天是否已领取来自服务器(ResVipWelfareInfoMessage，开始游戏前、领取后和服务器的新的一天)，领取由服务器发放。登出时清空。
/// </summary>
public class VipWelfareMgr : GameSystem
{
    /// <summary>
    /// Set only from the server message and reset to false on logout.
    /// </summary>
    private bool _isGotReward;

    public event Callback GotRewardEvent;
    public event Callback CurRewardListChangedEvent;
    public event Callback CanGetRewardStateChangedEvent;

    public override void Init()
    {
        Singleton<GameManager>.Instance.VipMgr.OnVipBaseInfoChangeEvent += OnVipBaseInfoChange;
        Singleton<UnityNetWork>.Instance.Protocol.OnResVipWelfareInfoMessage += OnResVipWelfareInfo;
    }

    public override void Destroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.VipMgr.OnVipBaseInfoChangeEvent -= OnVipBaseInfoChange;
        }
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            net.Protocol.OnResVipWelfareInfoMessage -= OnResVipWelfareInfo;
        }
    }

    public override void OnStart(bool isInit)
    {
        if (isInit)
        {
            Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.VipWelfare, true);
        }
    }

    public override void OnLogout()
    {
        _isGotReward = false;
    }

    /// <summary>当前 VIP 等级的福利(VIP 0 时为 VIP 1 的)</summary>
    public List<RewardItem> RewardList
    {
        get
        {
            // Clamped to at least 1, so a VIP 0 player sees the VIP 1 rewards as a preview while
            // CanGetReward stays false.
            int vipLv = System.Math.Max(1, Singleton<GameManager>.Instance.VipMgr.CurVipLv);
            VipLevelConfig config = ConfigManager.Instance.VipLevelConfig.GetConfigById(vipLv);
            // Returns a new copy on each call, so callers can modify it without touching the
            // config.
            return config == null ? new List<RewardItem>() : new List<RewardItem>(config.VipGift);
        }
    }

    /// <summary>今天是否已领取</summary>
    public bool IsGotReward
    {
        get { return _isGotReward; }
    }

    /// <summary>是 VIP 且今天还没领取</summary>
    public bool CanGetReward
    {
        // A VIP 0 player can never claim, whatever the flag says.
        get { return Singleton<GameManager>.Instance.VipMgr.CurVipLv > 0 && !_isGotReward; }
    }

    public void RequestVipWelfareReward()
    {
        Singleton<UnityNetWork>.Instance.SendMessage(new ReqVipWelfareRewardMessage(), false);
    }

    private void OnResVipWelfareInfo(Message message)
    {
        ResVipWelfareInfoMessage msg = (ResVipWelfareInfoMessage)message;
        // IsNewGot marks a claim that has just happened, so GotRewardEvent fires only for that
        // case. The state event fires for every info message.
        _isGotReward = msg.IsGot == 1;
        if (msg.IsNewGot == 1 && GotRewardEvent != null)
        {
            GotRewardEvent();
        }
        if (CanGetRewardStateChangedEvent != null)
        {
            CanGetRewardStateChangedEvent();
        }
    }

    private void OnVipBaseInfoChange(VipMgr.VipAttributeType type)
    {
        // Tests the Level bit of the flags value; a change that carries only ChargeSoul returns
        // here, because neither the reward list nor claimability depends on charge.
        if ((type & VipMgr.VipAttributeType.Level) == 0)
        {
            return;
        }
        if (CurRewardListChangedEvent != null)
        {
            CurRewardListChangedEvent();
        }
        if (CanGetRewardStateChangedEvent != null)
        {
            CanGetRewardStateChangedEvent();
        }
    }
}
