/*
 * Tracks the time-limited buffs the server grants for hot spring baths and reports when they run
 * out. OnStart reports the system as unlocked when the spring setting row exists. It also starts a
 * repeating tick that raises SpringTickEvent only while the system is unlocked. Each spring info
 * reply replaces the reward list, records newly seen buffs with their bath type, and hands every
 * buff to the global buff manager to time. When that manager removes a tracked time-limited buff,
 * the buff is dropped here and OnSpaBuffExpiredEvent carries its bath type.
 */
using System.Collections.Generic;

/// <summary>
/// 温泉：泡温泉(普通温泉、药浴，BuffSystemType)得到服务器给的限时全局buff(GlobalBuffManager 计时)，
/// 生效时主场景显示它，到期时提示(OnSpaBuffExpiredEvent)。温泉设置在配置里时温泉开放，
/// 开放后每秒发出 SpringTickEvent(主场景温泉的气泡：没有温泉buff时提示去泡温泉)。登录时清空。
/// </summary>
public class HotSpringMgr : GameSystem
{
    /// <summary>
    /// Row id of the single SpringSetting config entry; OnStart treats a missing row as the spring
    /// being closed.
    /// </summary>
    public const int SPRING_SETTING_ID = 1;

    public event Callback SpringTickEvent;
    public event Callback<BuffSystemType> OnSpaBuffExpiredEvent;

    private List<BuffInfo> _springBuffList = new List<BuffInfo>();
    /// <summary>
    /// Bath type per tracked buff. It also serves as the membership test in OnGlobalBuffChanged, so
    /// entries must be added and removed together with _springBuffList.
    /// </summary>
    private Dictionary<BuffInfo, BuffSystemType> _springBuffTypes = new Dictionary<BuffInfo, BuffSystemType>();
    private List<MopReward> _rewardInfos = new List<MopReward>();
    private TimerEvent _timer;

    public static SpringSetting GetSpringSetting()
    {
        return Singleton<ConfigManager>.Instance.SpringSetting.GetConfigById(SPRING_SETTING_ID);
    }

    public bool IsHotSpringOpen
    {
        // The open state is read from the unlock manager, so it reflects what OnStart last
        // reported, not the config directly.
        get { return Singleton<GameManager>.Instance.SystemUnLockMgr.IsSystemUnlock(SystemType.HotSpring); }
    }

    /// <summary>生效中的温泉buff</summary>
    public List<BuffInfo> SpringBuffList
    {
        get { return _springBuffList; }
    }

    public bool HasSpringBuff
    {
        get { return _springBuffList.Count > 0; }
    }

    /// <summary>最近一次泡温泉得到的奖励</summary>
    public List<MopReward> RewardInfos
    {
        get { return _rewardInfos; }
    }

    public override void Init()
    {
        Singleton<UnityNetWork>.Instance.Protocol.OnResSpringInfoMessage += OnResSpringInfo;
        Singleton<GameManager>.Instance.BuffMgr.OnGlobalBuffChangedEvent += OnGlobalBuffChanged;
    }

    public override void Unit()
    {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            network.Protocol.OnResSpringInfoMessage -= OnResSpringInfo;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.BuffMgr.OnGlobalBuffChangedEvent -= OnGlobalBuffChanged;
        }
    }

    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        // Clearing happens only on the first login; a non-init login keeps the tracked buffs and
        // rewards.
        _springBuffList.Clear();
        _springBuffTypes.Clear();
        _rewardInfos.Clear();
    }

    public override void OnStart(bool isInit)
    {
        Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.HotSpring, GetSpringSetting() != null);
        if (_timer == null)
        {
            // Created once and reused across starts; OnLogout cancels it and nulls the field so
            // the next start makes a new one.
            _timer = Singleton<TimerEventMgr>.Instance.Add(1, Tick, 0, 1, TimeType.Unscaled);
        }
    }

    public override void OnLogout()
    {
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
    }

    /// <summary>泡温泉(type：普通温泉或药浴)</summary>
    public void ReqSpring(BuffSystemType type)
    {
        ReqSpringMessage req = new ReqSpringMessage();
        req.Type = (int)type;
        Singleton<UnityNetWork>.Instance.SendMessage(req);
    }

    private void Tick()
    {
        if (IsHotSpringOpen && SpringTickEvent != null)
        {
            SpringTickEvent();
        }
    }

    private void OnResSpringInfo(Message message)
    {
        ResSpringInfoMessage res = (ResSpringInfoMessage)message;
        // Each reply replaces the reward list rather than appending to it.
        _rewardInfos = res.GetRewards();
        GlobalBuffManager buffMgr = Singleton<GameManager>.Instance.BuffMgr;
        List<SpringBuffInfo> buffs = res.GetBuffs();
        for (int i = 0; i < buffs.Count; i++)
        {
            BuffInfo buff = buffs[i].Buff;
            // Checked before AddTimeLimitBuff, since after that call the buff would always be
            // found. A buff the manager already times is not tracked again, so a repeated reply
            // passes on its new left time without adding a duplicate to the list.
            if (buffMgr.GetTimeLimitBuffById(buff.Id) == null)
            {
                _springBuffList.Add(buff);
                _springBuffTypes[buff] = (BuffSystemType)buffs[i].Type;
            }
            buffMgr.AddTimeLimitBuff(buff, buffs[i].LeftTime);
        }
    }

    // 温泉buff到期
    private void OnGlobalBuffChanged(GlobalBuffUpdateType type, bool isTimeLimited)
    {
        BuffSystemType springType;
        // The changed buff is read from the manager's last update state, so this relies on the
        // manager setting that state before raising the event.
        BuffInfo buff = Singleton<GameManager>.Instance.BuffMgr.LastBuffUpdateState.buff;
        // Only removals of time-limited buffs that this class recorded get past here; additions,
        // permanent buffs and buffs from other systems return early.
        if (type != GlobalBuffUpdateType.Remove || !isTimeLimited || !_springBuffTypes.TryGetValue(buff, out springType))
        {
            return;
        }
        _springBuffList.Remove(buff);
        _springBuffTypes.Remove(buff);
        if (OnSpaBuffExpiredEvent != null)
        {
            OnSpaBuffExpiredEvent(springType);
        }
    }
}
