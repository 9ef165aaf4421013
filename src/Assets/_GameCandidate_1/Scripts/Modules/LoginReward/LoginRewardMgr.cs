/*
 * Caches the seven-day login reward state sent by the server. The constructor registers both
 * protocol handlers and Destroy removes them. The info reply replaces the whole list, and a claim
 * is sent with ReqLoginReward and applied locally only when its reply succeeds. After each change
 * the LoginReward system is unlocked while any entry is still unclaimed.
 */
using System.Collections.Generic;

/// <summary>
/// 7天登录奖励：服务器记录登录的天数(CurLoginDay)和每一天奖励的状态(LoginRewardInfo.Received 为 LoginRewardStatus)，
/// 开始游戏和跨天时下发；领取由服务器完成。还有没领的奖励时系统开启。
/// </summary>
public class LoginRewardMgr : GameSystem
{
    public event Callback<LoginRewardInfo> OnLoginRewardedEvent;
    public event Callback OnLoginRewardChangeEvent;

    private int _curLoginDay;
    private List<LoginRewardInfo> _rewardList = new List<LoginRewardInfo>();

    /// <summary>已登录的天数(第几天)</summary>
    public int CurLoginDay
    {
        get { return _curLoginDay; }
    }

    public List<LoginRewardInfo> RewardList
    {
        get { return _rewardList; }
    }

    /// <summary>最早一天可领的奖励，没有时为 -1</summary>
    public int CurCanRewardDay
    {
        get
        {
            // Returns the first CanReward entry in list order, e.g. with days 1-2 claimed and day
            // 3 claimable it gives 3.
            for (int i = 0; i < _rewardList.Count; i++)
            {
                if (_rewardList[i].Received == (int)LoginRewardStatus.CanReward)
                {
                    return _rewardList[i].Day;
                }
            }
            return -1;
        }
    }

    public LoginRewardMgr()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResLoginRewardInfoMessage += ResLoginRewardInfo;
        protocol.OnResLoginRewardMessage += ResLoginReward;
    }

    public override void Destroy()
    {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            network.Protocol.OnResLoginRewardInfoMessage -= ResLoginRewardInfo;
            network.Protocol.OnResLoginRewardMessage -= ResLoginReward;
        }
    }

    public override void OnLogin(bool isInit)
    {
        // When isInit is false the cached day and list are kept.
        if (!isInit)
        {
            return;
        }
        _curLoginDay = 0;
        _rewardList.Clear();
    }

    public bool CanGetReward(int day)
    {
        LoginRewardInfo info = FindRewardInfo(day);
        // A day missing from the list counts as not claimable.
        return info != null && info.Received == (int)LoginRewardStatus.CanReward;
    }

    public void ReqLoginReward(int day)
    {
        ReqLoginRewardMessage msg = new ReqLoginRewardMessage();
        msg.Day = day;
        // Nothing changes locally here; the list is updated in ResLoginReward.
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    private LoginRewardInfo FindRewardInfo(int day)
    {
        for (int i = 0; i < _rewardList.Count; i++)
        {
            if (_rewardList[i].Day == day)
            {
                return _rewardList[i];
            }
        }
        return null;
    }

    private void ResLoginRewardInfo(Message message)
    {
        ResLoginRewardInfoMessage msg = (ResLoginRewardInfoMessage)message;
        _curLoginDay = msg.LoginDay;
        // The list is replaced, not merged, so a RewardList reference taken earlier no longer
        // reflects the state.
        _rewardList = msg.GetRewardInfo();
        UpdateUnlockState();
        if (OnLoginRewardChangeEvent != null)
        {
            OnLoginRewardChangeEvent();
        }
    }

    private void ResLoginReward(Message message)
    {
        ResLoginRewardMessage msg = (ResLoginRewardMessage)message;
        LoginRewardInfo info = FindRewardInfo(msg.Day);
        // A nonzero Result or an unknown day leaves the state unchanged and only logs in debug
        // builds.
        if (msg.Result != 0 || info == null)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(string.Format("login reward of day {0} failed: {1}", msg.Day, msg.Result));
            }
            return;
        }

        info.Received = (int)LoginRewardStatus.Rewarded;
        if (OnLoginRewardedEvent != null)
        {
            OnLoginRewardedEvent(info);
        }
        UpdateUnlockState();
    }

    private void UpdateUnlockState()
    {
        bool hasReward = false;
        for (int i = 0; i < _rewardList.Count; i++)
        {
            // Unclaimed includes entries not yet claimable; an empty list leaves hasReward false,
            // which is passed to UpdateSystemUnlockState.
            if (_rewardList[i].Received != (int)LoginRewardStatus.Rewarded)
            {
                hasReward = true;
                break;
            }
        }
        Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.LoginReward, hasReward);
    }
}
