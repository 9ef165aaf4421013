/*
 * Tracks four reward activities (rechargeWelfare, zhanlifanli, touziFanli and laofufanli) for the
 * main player and turns server camp data into state the UI reads: one list of RechargeWelfareInfo
 * per activity, a countdown, a cumulative day count and a recharge flag. Camp events from
 * CampSpecialMgr drive it. OnActiveitiesChange rebuilds all four activities, OnActivityChange
 * refreshes one, and UpdateInfo patches a single changed camp entry. Each refresh may start a
 * timer whose Tick recomputes every remaining time from stored end times. Changes are pushed out
 * through many parameterless callbacks. ReqTouZi and ReqGetReward send the player's requests to
 * the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RechargeWelfareMgr : GameSystem
{
    /// <summary>
    /// One list per activity, in the order the server's group lists them. Entries are matched by
    /// position when a whole group is refreshed and by Id when a single camp changes.
    /// </summary>
    private List<RechargeWelfareInfo> rechrageInfoList = new List<RechargeWelfareInfo>();
    private List<RechargeWelfareInfo> rechrageZhanliInfoList = new List<RechargeWelfareInfo>();
    private List<RechargeWelfareInfo> rechrageTouZiInfoList = new List<RechargeWelfareInfo>();
    private List<RechargeWelfareInfo> rechargeLaofuInfoList = new List<RechargeWelfareInfo>();
    /// <summary>
    /// Both stay -1 until UpdateTouZiFanLi reads them from Ext4 and Ext3. While they are -1,
    /// CheckIsCanTouZi passes both of its checks for any player.
    /// </summary>
    private int vipNum = -1;
    private int soulNum = -1;

    /// <summary>
    /// Raised from UpdateInfo with the Id of the camp entry that triggered the update. It can fire
    /// several times for one update, because every activity whose list still has unclaimed entries
    /// raises it.
    /// </summary>
    public event Callback<int> OnReChrageChangeEvent;

    public event Callback OnCanGetRewardEvent;

    public event Callback CloseEvent;

    public event Callback LeijiDayChage;

    public event Callback zhanLiFanLiLeijiDayChage;

    public event Callback touziFanLiLeijiDayChange;

    public event Callback laofuFanLiLeijiDayChange;

    public event Callback ChageTimeLabel;

    public event Callback zhanLiFanLiChageTimeLabel;

    public event Callback touZiFanLiChageTimeLabel;

    public event Callback laofuFanLiChangeTimeLabel;

    public event Callback rechargeWelfareIcon;

    public event Callback TickEvent;

    public event Callback zhanLiFanLiTickEvent;

    public event Callback touziFanLiTickEvent;

    public event Callback laofuFanLiTickEvent;

    public int SoulNum
    {
        get
        {
            return soulNum;
        }
        set
        {
            soulNum = value;
        }
    }

    public int VipNum
    {
        get
        {
            return vipNum;
        }
        set
        {
            vipNum = value;
        }
    }

    public List<RechargeWelfareInfo> RechrageInfoList
    {
        get
        {
            return rechrageInfoList;
        }
        set
        {
            rechrageInfoList = value;
        }
    }

    public List<RechargeWelfareInfo> RechrageZhanliInfoList
    {
        get
        {
            return rechrageZhanliInfoList;
        }
        set
        {
            rechrageZhanliInfoList = value;
        }
    }

    public List<RechargeWelfareInfo> RechrageTouZiInfoList
    {
        get
        {
            return rechrageTouZiInfoList;
        }
        set
        {
            rechrageTouZiInfoList = value;
        }
    }

    public List<RechargeWelfareInfo> RechargeLaofuInfoList
    {
        get
        {
            return rechargeLaofuInfoList;
        }
        set
        {
            rechargeLaofuInfoList = value;
        }
    }

    /// <summary>
    /// One handle per activity, so each can be cancelled on its own. All four schedule the same
    /// Tick, which updates every countdown, so Tick runs once for each live handle.
    /// </summary>
    private TimerEvent _timer;
    private TimerEvent _zhanliTimer;
    private TimerEvent _touziTimer;
    private TimerEvent _laofuTimer;
    private bool _isCanShowIcon;
    private bool _hasCanGetReward;
    private bool _isRecharge;
    /// <summary>
    /// Each activity keeps a remaining time and an absolute end time. The end time is the remaining
    /// time plus TimeManager.SystemTime at refresh. The refresh methods use -1 to mean no
    /// countdown, and Tick clamps values at 0.
    /// </summary>
    private float _effectLeftTime;
    private float _effectEndTime;
    private int _leijiDay;
    private bool _isZhanliRecharge;
    private float _effectZhanliLeftTime;
    private float _effectZhanliEndTime;
    private int _leijiZhanliDay;
    private bool _isTouZiRecharge;
    private float _effectTouziLeftTime;
    private float _effectTouziEndTime;
    private int _leijiTouziDay;
    private bool _isLaofuRecharge;
    private float _effectLaofuLeftTime;
    private float _effectLaofuEndTime;
    private int _leijilaofuDay;

    public bool IsRecharge
    {
        get
        {
            return _isRecharge;
        }

        set
        {
            _isRecharge = value;
        }
    }

    public bool IsZhanliRecharge
    {
        get
        {
            return _isZhanliRecharge;
        }

        set
        {
            _isZhanliRecharge = value;
        }
    }

    public bool IsTouZiRecharge
    {
        get
        {
            return _isTouZiRecharge;
        }

        set
        {
            _isTouZiRecharge = value;
        }
    }

    public bool IsLaofuRecharge
    {
        get
        {
            return _isLaofuRecharge;
        }

        set
        {
            _isLaofuRecharge = value;
        }
    }

    public float EffectLeftTime
    {
        get
        {
            return _effectLeftTime;
        }

        set
        {
            _effectLeftTime = value;
        }
    }

    public float EffectZhanliLeftTime
    {
        get
        {
            return _effectZhanliLeftTime;
        }

        set
        {
            _effectZhanliLeftTime = value;
        }
    }

    public float EffectTouziLeftTime
    {
        get
        {
            return _effectTouziLeftTime;
        }

        set
        {
            _effectTouziLeftTime = value;
        }
    }

    public float EffectLaofuLeftTime
    {
        get
        {
            return _effectLaofuLeftTime;
        }

        set
        {
            _effectLaofuLeftTime = value;
        }
    }

    public int LeijiZhanliDay
    {
        get
        {
            return _leijiZhanliDay;
        }

        // Only lets the count grow: any value less than or equal to the current one is ignored.
        // With 3 stored and 2 received, it stays 3. OnLogin writes the field directly to reset it
        // to 0.
        private set
        {
            if (value <= _leijiZhanliDay)
                return;
            _leijiZhanliDay = value;
        }
    }

    public int LeijiDay
    {
        get
        {
            return _leijiDay;
        }

        private set
        {
            if (value <= _leijiDay)
                return;
            _leijiDay = value;
        }
    }

    public int LeijiLaofuDay
    {
        get
        {
            return _leijilaofuDay;
        }

        private set
        {
            if (value <= _leijilaofuDay)
                return;
            _leijilaofuDay = value;
        }
    }

    public bool HasRewardCanGet
    {
        get
        {
            return _hasCanGetReward;
        }
        // Raises OnCanGetRewardEvent on every assignment, even when the value has not changed.
        // Each UpdateHasCanGetReward call therefore notifies listeners.
        private set
        {
            _hasCanGetReward = value;
            if (OnCanGetRewardEvent != null)
                OnCanGetRewardEvent.Invoke();
        }
    }

    public bool IsCanShowIcon
    {
        get
        {
            return _isCanShowIcon;
        }
        // Unlike HasRewardCanGet, this notifies only on an actual change. Setting false twice
        // fires nothing the second time, while going false then true fires once.
        private set
        {
            if (value == _isCanShowIcon)
                return;
            _isCanShowIcon = value;
            if (rechargeWelfareIcon != null)
                rechargeWelfareIcon();
        }
    }

    /// <summary>
    /// Subscribes at construction rather than in Init, so camp events are handled as soon as the
    /// manager exists. Destroy removes the three CampSpecialMgr handlers.
    /// </summary>
    public RechargeWelfareMgr()
    {
        var protocol = Singleton<UnityNetWork>.Instance.Protocol;
        var campMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        campMgr.SingleCampVoChangedEvent += UpdateInfo;
        protocol.OnResInvestResultMessage += OnResInvestResultMsg;
        Singleton<GameManager>.Instance.CampSpecialMgr.OnActivitiesChangeEvent += OnActiveitiesChange;
        Singleton<GameManager>.Instance.CampSpecialMgr.OnDeleteActivityEvent += OnActivityChange;
    }

    public override void Init()
    {

    }

    /// <summary>
    /// Detaches the CampSpecialMgr handlers so no more camp updates reach this object, then empties
    /// the rechargeWelfare list.
    /// </summary>
    public override void Destroy()
    {
        var net = Singleton<UnityNetWork>.Instance;
        var campMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        campMgr.SingleCampVoChangedEvent -= UpdateInfo;
        Singleton<GameManager>.Instance.CampSpecialMgr.OnActivitiesChangeEvent -= OnActiveitiesChange;
        Singleton<GameManager>.Instance.CampSpecialMgr.OnDeleteActivityEvent -= OnActivityChange;
        rechrageInfoList.Clear();
    }

    /// <summary>
    /// Runs only on the initial login. It resets lists, flags, times and day counts to their
    /// defaults by writing the fields directly. This bypasses the grow-only day setters and the
    /// event-raising setters, so no callbacks fire here.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (!isInit)
            return;
        rechrageInfoList.Clear();
        rechrageZhanliInfoList.Clear();
        rechrageTouZiInfoList.Clear();
        rechargeLaofuInfoList.Clear();
        _hasCanGetReward = false;
        _isRecharge = false;
        _effectLeftTime = 0;
        _effectEndTime = 0;
        _leijiDay = 0;
        _isZhanliRecharge = false;
        _effectZhanliLeftTime = 0;
        _effectZhanliEndTime = 0;
        _leijiZhanliDay = 0;
        _isTouZiRecharge = false;
        vipNum = -1;
        soulNum = -1;
        _isLaofuRecharge = false;
        _effectLaofuLeftTime = 0;
        _effectLaofuEndTime = 0;
        _leijilaofuDay = 0;
        _isCanShowIcon = false;
    }

    public override void OnStart(bool isInit)
    {
        if (!isInit)
            return;
    }

    /// <summary>
    /// A nonzero Result means the invest request was rejected. The only reaction is a warning in
    /// debug builds; no state changes.
    /// </summary>
    private void OnResInvestResultMsg(Message message)
    {
        var msg = message as ResInvestResultMessage;
        if (0 != msg.Result)
        {
            if (Global.DEBUG)
                Debug.LogWarning("touzi is falid");
        }
    }

    /// <summary>
    /// Sends the soul amount read from Ext3 of the touzi activity. Callers are expected to check
    /// CheckIsCanTouZi first.
    /// </summary>
    public void ReqTouZi()
    {
        var message = new ReqInvestMessage();
        message.Value = soulNum;
        Singleton<UnityNetWork>.Instance.SendMessage(message, false);
    }

    /// <summary>
    /// Checks the VIP requirement before the soul requirement, so a player short on both gets
    /// VipNotEnough. For example, with vipNum 3 and VipLevel 2 the result is VipNotEnough whatever
    /// the soul count.
    /// </summary>
    public TouZiResult CheckIsCanTouZi()
    {
        var mgr = Singleton<GameManager>.Instance;
        if (vipNum > mgr.MainPlayer.PlayerInfo.VipLevel)
            return TouZiResult.VipNotEnough;
        if (soulNum > mgr.MainPlayer.PlayerInfo.Soul)
            return TouZiResult.SoulNotEnough;
        return TouZiResult.Success;
    }

    /// <summary>
    /// Handles a change to a single camp entry. It ignores types outside the four activities,
    /// updates the matching entry in that type's list, and then re-evaluates the reward and icon
    /// state of all four activities.
    /// </summary>
    private void UpdateInfo(CampVoExtend campInfo)
    {
        var optionMgr = Singleton<GameManager>.Instance.SystemUnLockMgr;
        if (campInfo.Type != CampTypeExtend.rechargeWelfare && campInfo.Type != CampTypeExtend.zhanlifanli && campInfo.Type != CampTypeExtend.touziFanli && campInfo.Type != CampTypeExtend.laofufanli)
            return;
        // The entry is found by Id. If the list is still empty, nothing is patched, because lists
        // are first built by the full refresh path.
        if (campInfo.Type == CampTypeExtend.rechargeWelfare && rechrageInfoList.Count != 0)
        {
            for (int i = 0; i < rechrageInfoList.Count; i++)
            {
                RechargeWelfareInfo info = null;
                if (campInfo.Id == rechrageInfoList[i].Id)
                {
                    info = rechrageInfoList[i];
                    info.UpdateInfo(campInfo.Id, campInfo.Describe, campInfo.GetRewardItemList(), campInfo.MainGroup, campInfo.SubGroup, campInfo.RewardState, campInfo.MainTab, campInfo.Ext1);
                    // Uses int.Parse, so Ext2 must be numeric or this throws. The grow-only setter
                    // keeps the larger of the stored and received day counts.
                    LeijiDay = int.Parse(campInfo.Ext2);
                    // A Numerator of 1 sets the flag and 0 clears it; any other value leaves it as
                    // it was.
                    if (campInfo.Numerator == 1)
                    {
                        _isRecharge = true;
                    }
                    else if (campInfo.Numerator == 0)
                    {
                        _isRecharge = false;
                    }
                    if (LeijiDayChage != null)
                    {
                        LeijiDayChage.Invoke();
                    }
                }
            }
        }

        // CheckIsGetAll is true while at least one entry is still Not_Reach or Reached. These
        // blocks run for every activity, whatever the camp's type.
        if (CheckIsGetAll(CampTypeExtend.rechargeWelfare))
        {
            if (IsRecharge)
            {
                IsCanShowIcon = false;
                if (ChageTimeLabel != null)
                {
                    // The countdown is set to -1 only when a label listener is attached, right
                    // before that listener is told to refresh.
                    _effectLeftTime = -1;
                    ChageTimeLabel.Invoke();
                }
            }
            if (OnReChrageChangeEvent != null)
            {
                OnReChrageChangeEvent(campInfo.Id);
            }
            UpdateHasCanGetReward(CampEntranceType.rechargeWelfare);
        }
        else
        {
            // Covers an empty rechargeWelfare list or one in which no entry is Not_Reach or
            // Reached.
            IsCanShowIcon = false;
        }
        if (campInfo.Type == CampTypeExtend.zhanlifanli && rechrageZhanliInfoList.Count != 0)
        {
            for (int i = 0; i < rechrageZhanliInfoList.Count; i++)
            {
                RechargeWelfareInfo info = null;
                if (campInfo.Id == rechrageZhanliInfoList[i].Id)
                {
                    info = rechrageZhanliInfoList[i];
                    info.UpdateInfo(campInfo.Id, campInfo.Describe, campInfo.GetRewardItemList(), campInfo.MainGroup, campInfo.SubGroup, campInfo.RewardState, campInfo.MainTab, campInfo.Ext1);
                    LeijiZhanliDay = int.Parse(campInfo.Ext2);
                    if (campInfo.Numerator == 1)
                    {
                        _isZhanliRecharge = true;
                    }
                    else if (campInfo.Numerator == 0)
                    {
                        _isZhanliRecharge = false;
                    }
                    if (zhanLiFanLiLeijiDayChage != null)
                    {
                        zhanLiFanLiLeijiDayChage.Invoke();
                    }
                }
            }
        }
        if (CheckIsGetAll(CampTypeExtend.zhanlifanli))
        {
            if (IsZhanliRecharge && zhanLiFanLiChageTimeLabel != null)
            {
                _effectZhanliLeftTime = -1;
                zhanLiFanLiChageTimeLabel.Invoke();
            }
            if (OnReChrageChangeEvent != null)
            {
                OnReChrageChangeEvent(campInfo.Id);
            }
            UpdateHasCanGetReward(CampEntranceType.zhanlifanli);
        }
        // The touzi branch reads no day count from Ext2 and raises no day-change event; only the
        // entry and its flag are updated.
        if (campInfo.Type == CampTypeExtend.touziFanli && rechrageTouZiInfoList.Count != 0)
        {
            for (int i = 0; i < rechrageTouZiInfoList.Count; i++)
            {
                RechargeWelfareInfo info = null;
                if (campInfo.Id == rechrageTouZiInfoList[i].Id)
                {
                    info = rechrageTouZiInfoList[i];
                    info.UpdateInfo(campInfo.Id, campInfo.Describe, campInfo.GetRewardItemList(), campInfo.MainGroup, campInfo.SubGroup, campInfo.RewardState, campInfo.MainTab, campInfo.Ext1);
                    if (campInfo.Numerator == 1)
                    {
                        _isTouZiRecharge = true;
                    }
                    else if (campInfo.Numerator == 0)
                    {
                        _isTouZiRecharge = false;
                    }
                }
            }
        }
        if (CheckIsGetAll(CampTypeExtend.touziFanli))
        {
            if (OnReChrageChangeEvent != null)
            {
                OnReChrageChangeEvent(campInfo.Id);
            }
            UpdateHasCanGetReward(CampEntranceType.touzifanli);
        }
        if (campInfo.Type == CampTypeExtend.laofufanli && rechargeLaofuInfoList.Count != 0)
        {
            for (int i = 0; i < rechargeLaofuInfoList.Count; i++)
            {
                RechargeWelfareInfo info = null;
                if (campInfo.Id == rechargeLaofuInfoList[i].Id)
                {
                    info = rechargeLaofuInfoList[i];
                    info.UpdateInfo(campInfo.Id, campInfo.Describe, campInfo.GetRewardItemList(), campInfo.MainGroup, campInfo.SubGroup, campInfo.RewardState, campInfo.MainTab, campInfo.Ext1);
                    LeijiLaofuDay = int.Parse(campInfo.Ext2);
                    if (campInfo.Numerator == 1)
                    {
                        _isLaofuRecharge = true;
                    }
                    else if (campInfo.Numerator == 0)
                    {
                        _isLaofuRecharge = false;
                    }
                    if (laofuFanLiLeijiDayChange != null)
                    {
                        laofuFanLiLeijiDayChange.Invoke();
                    }
                }
            }
        }
        if (CheckIsGetAll(CampTypeExtend.laofufanli))
        {
            if (IsLaofuRecharge && laofuFanLiChangeTimeLabel != null)
            {
                _effectLaofuLeftTime = -1;
                laofuFanLiChangeTimeLabel.Invoke();
            }
            if (OnReChrageChangeEvent != null)
            {
                OnReChrageChangeEvent(campInfo.Id);
            }
            UpdateHasCanGetReward(CampEntranceType.laofufanli);
        }
    }
    /// <summary>
    /// Full refresh triggered by CampSpecialMgr. It reads each activity's main-camp dictionary
    /// (null when that main camp is absent), decides whether the RebatePlan system stays unlocked,
    /// and then refreshes all four activities.
    /// </summary>
    private void OnActiveitiesChange()
    {
        var mgr = Singleton<GameManager>.Instance;
        var optionMgr = Singleton<GameManager>.Instance.SystemUnLockMgr;
        Dictionary<int, List<CampVoExtend>> rechargeCamp = null;
        Dictionary<int, List<CampVoExtend>> zhanliFanLiCamp = null;
        Dictionary<int, List<CampVoExtend>> touziFanliCamp = null;
        Dictionary<int, List<CampVoExtend>> laofufanliCamp = null;
        if (mgr.CampSpecialMgr.GetMainCampByType(CampTypeExtend.rechargeWelfare) != null)
        {
            rechargeCamp = mgr.CampSpecialMgr.GetMainCampByType(CampTypeExtend.rechargeWelfare).campDic;
        }
        if (mgr.CampSpecialMgr.GetMainCampByType(CampTypeExtend.zhanlifanli) != null)
        {
            zhanliFanLiCamp = mgr.CampSpecialMgr.GetMainCampByType(CampTypeExtend.zhanlifanli).campDic;
        }
        if (mgr.CampSpecialMgr.GetMainCampByType(CampTypeExtend.touziFanli) != null)
        {
            touziFanliCamp = mgr.CampSpecialMgr.GetMainCampByType(CampTypeExtend.touziFanli).campDic;
        }
        if (mgr.CampSpecialMgr.GetMainCampByType(CampTypeExtend.laofufanli) != null)
        {
            laofufanliCamp = mgr.CampSpecialMgr.GetMainCampByType(CampTypeExtend.laofufanli).campDic;
        }
        // A missing or empty rechargeWelfare dictionary hides the icon first, even if the other
        // activities keep the system open.
        if (rechargeCamp == null || rechargeCamp.Count == 0)
        {
            IsCanShowIcon = false;
        }
        // The nesting reaches the lock branch only when all four dictionaries are null or empty.
        // In that case RebatePlan is locked, CloseEvent fires, and no activity is refreshed.
        if (zhanliFanLiCamp == null || zhanliFanLiCamp.Count == 0)
        {
            if (rechargeCamp == null || rechargeCamp.Count == 0)
            {
                if (touziFanliCamp == null || touziFanliCamp.Count == 0)
                {
                    if (laofufanliCamp == null || laofufanliCamp.Count == 0)
                    {
                        optionMgr.UpdateSystemUnlockState(SystemType.RebatePlan, false, 0);
                        if (CloseEvent != null)
                        {
                            CloseEvent();
                        }
                        return;
                    }
                }
            }
        }
        // When at least one activity has data, every update method is still called. Each one
        // accepts a null or empty dictionary and then only re-runs its timer and reward checks on
        // existing state.
        optionMgr.UpdateSystemUnlockState(SystemType.RebatePlan, true, 0);
        UpdateRechargeWelfare(rechargeCamp);
        UpdatezhanLiFanLi(zhanliFanLiCamp);
        UpdateTouZiFanLi(touziFanliCamp);
        UpdateLaofuFanli(laofufanliCamp);
    }

    /// <summary>
    /// Refreshes the rechargeWelfare activity from its main-camp dictionary. It builds or updates
    /// the list, reads time, day count and flag from the first entry, restarts the countdown, and
    /// sets the icon.
    /// </summary>
    private void UpdateRechargeWelfare(Dictionary<int, List<CampVoExtend>> dic)
    {
        var mgr = Singleton<GameManager>.Instance;
        var optionMgr = Singleton<GameManager>.Instance.SystemUnLockMgr;
        if (dic != null && dic.Count != 0)
        {
            // Only the first group in the dictionary's enumeration is used. The first entry of
            // that group carries the activity-wide LeftTime, Ext2 and Numerator.
            var info = dic.First().Value;
            // An empty list is built fresh; a filled one is updated in place so existing
            // RechargeWelfareInfo objects are kept.
            if (info.Count != 0 && rechrageInfoList.Count == 0)
            {
                InitRechargeCampList(info, CampEntranceType.rechargeWelfare);
            }
            else if (info.Count != 0 && rechrageInfoList.Count != 0)
            {
                UpdateRechargeCampList(info, CampEntranceType.rechargeWelfare);
            }
            if (info.Count != 0)
            {
                // End time is the remaining time plus current system time. For example, LeftTime
                // 3600 at SystemTime 1000 gives an end of 4600, which Tick later turns back into a
                // remaining time.
                _effectLeftTime = info[0].LeftTime;
                _effectEndTime = _effectLeftTime + Singleton<TimeManager>.Instance.SystemTime;
                LeijiDay = int.Parse(info[0].Ext2);
                if (info[0].Numerator == 1)
                {
                    _isRecharge = true;
                }
                else if (info[0].Numerator == 0)
                {
                    _isRecharge = false;
                }
                if (LeijiDayChage != null)
                {
                    LeijiDayChage.Invoke();
                }
            }
        }
        // The previous handle is cancelled before a new one may be added, so repeated refreshes do
        // not leave extra Tick schedules running.
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
        if (!CheckIsGetAll(CampTypeExtend.rechargeWelfare))
        {
            IsCanShowIcon = false;
        }
        else
        {
            if (IsRecharge)
            {
                IsCanShowIcon = false;
                if (ChageTimeLabel != null)
                {
                    _effectLeftTime = -1;
                    ChageTimeLabel.Invoke();
                }
            }
            UpdateHasCanGetReward(CampEntranceType.rechargeWelfare);
        }
        // The icon and countdown stay on only while time remains and the activity has not been
        // recharged. Otherwise the time becomes -1 and the icon is hidden, overriding the earlier
        // icon decisions.
        if (_effectLeftTime > 0 && !IsRecharge)
        {
            IsCanShowIcon = true;
            _timer = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1f, TimeType.Unscaled);
        }
        else
        {
            _effectLeftTime = -1;
            IsCanShowIcon = false;
        }
    }

    /// <summary>
    /// Same shape as UpdateRechargeWelfare but with no icon. Its timer starts whenever time
    /// remains, without checking the recharge flag. Its label is reset only when entries are still
    /// pending, the activity was recharged, and a listener is attached.
    /// </summary>
    private void UpdatezhanLiFanLi(Dictionary<int, List<CampVoExtend>> dic)
    {
        if (dic != null && dic.Count != 0)
        {
            var info = dic.First().Value;
            if (info.Count != 0 && rechrageZhanliInfoList.Count == 0)
            {
                InitRechargeCampList(info, CampEntranceType.zhanlifanli);
            }
            else if (info.Count != 0 && rechrageZhanliInfoList.Count != 0)
            {
                UpdateRechargeCampList(info, CampEntranceType.zhanlifanli);
            }
            if (info.Count != 0)
            {
                _effectZhanliLeftTime = info[0].LeftTime;
                _effectZhanliEndTime = _effectZhanliLeftTime + Singleton<TimeManager>.Instance.SystemTime;
                LeijiZhanliDay = int.Parse(info[0].Ext2);
                if (info[0].Numerator == 1)
                {
                    _isZhanliRecharge = true;
                }
                else if (info[0].Numerator == 0)
                {
                    _isZhanliRecharge = false;
                }
                if (zhanLiFanLiLeijiDayChage != null)
                {
                    zhanLiFanLiLeijiDayChage.Invoke();
                }
            }
        }

        if (_zhanliTimer != null)
        {
            _zhanliTimer.Cancel();
            _zhanliTimer = null;
        }
        if (_effectZhanliLeftTime > 0)
        {
            _zhanliTimer = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1f, TimeType.Unscaled);
        }
        else
        {
            _effectZhanliLeftTime = -1;
        }
        if (!CheckIsGetAll(CampTypeExtend.zhanlifanli))
            return;
        if (IsZhanliRecharge && zhanLiFanLiChageTimeLabel != null)
        {
            _effectZhanliLeftTime = -1;
            zhanLiFanLiChageTimeLabel.Invoke();
        }
        UpdateHasCanGetReward(CampEntranceType.zhanlifanli);
    }

    /// <summary>
    /// Same shape as the zhanli refresh, except that the first entry also supplies the investment
    /// thresholds instead of a day count.
    /// </summary>
    private void UpdateTouZiFanLi(Dictionary<int, List<CampVoExtend>> dic)
    {
        if (dic != null && dic.Count != 0)
        {
            var info = dic.First().Value;
            if (info.Count != 0 && rechrageTouZiInfoList.Count == 0)
            {
                InitRechargeCampList(info, CampEntranceType.touzifanli);
            }
            else if (info.Count != 0 && rechrageTouZiInfoList.Count != 0)
            {
                UpdateRechargeCampList(info, CampEntranceType.touzifanli);
            }
            if (info.Count != 0)
            {
                _effectTouziLeftTime = info[0].LeftTime;
                _effectTouziEndTime = _effectTouziLeftTime + Singleton<TimeManager>.Instance.SystemTime;
                // ParseInt is used rather than int.Parse, so a malformed Ext3 or Ext4 is logged
                // and becomes 0 instead of throwing.
                SoulNum = ParseInt(info[0].Ext3);
                vipNum = ParseInt(info[0].Ext4);
                if (info[0].Numerator == 1)
                {
                    _isTouZiRecharge = true;
                }
                else if (info[0].Numerator == 0)
                {
                    _isTouZiRecharge = false;
                }
            }
        }

        if (_touziTimer != null)
        {
            _touziTimer.Cancel();
            _touziTimer = null;
        }
        if (_effectTouziLeftTime > 0)
        {
            _touziTimer = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1f, TimeType.Unscaled);
        }
        else
        {
            _effectTouziLeftTime = -1;
        }
        if (!CheckIsGetAll(CampTypeExtend.touziFanli))
            return;
        if (IsTouZiRecharge && touZiFanLiChageTimeLabel != null)
        {
            _effectTouziLeftTime = -1;
            touZiFanLiChageTimeLabel.Invoke();
        }
        UpdateHasCanGetReward(CampEntranceType.touzifanli);
    }

    /// <summary>
    /// Same flow as the zhanli refresh, applied to the laofu list, timer, day count and flag, with
    /// laofuFanLiLeijiDayChange raised after reading the first entry.
    /// </summary>
    private void UpdateLaofuFanli(Dictionary<int, List<CampVoExtend>> dic)
    {
        var mgr = Singleton<GameManager>.Instance;
        var optionMgr = Singleton<GameManager>.Instance.SystemUnLockMgr;
        if (dic != null && dic.Count != 0)
        {
            var info = dic.First().Value;
            if (info.Count != 0 && rechargeLaofuInfoList.Count == 0)
            {
                InitRechargeCampList(info, CampEntranceType.laofufanli);
            }
            else if (info.Count != 0 && rechargeLaofuInfoList.Count != 0)
            {
                UpdateRechargeCampList(info, CampEntranceType.laofufanli);
            }
            if (info.Count != 0)
            {
                _effectLaofuLeftTime = info[0].LeftTime;
                _effectLaofuEndTime = _effectLaofuLeftTime + Singleton<TimeManager>.Instance.SystemTime;
                LeijiLaofuDay = int.Parse(info[0].Ext2);
                if (info[0].Numerator == 1)
                {
                    _isLaofuRecharge = true;
                }
                else if (info[0].Numerator == 0)
                {
                    _isLaofuRecharge = false;
                }
                if (laofuFanLiLeijiDayChange != null)
                {
                    laofuFanLiLeijiDayChange.Invoke();
                }
            }
        }

        if (_laofuTimer != null)
        {
            _laofuTimer.Cancel();
            _laofuTimer = null;
        }
        if (_effectLaofuLeftTime > 0)
        {
            _laofuTimer = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1f, TimeType.Unscaled);
        }
        else
        {
            _effectLaofuLeftTime = -1;
        }
        if (!CheckIsGetAll(CampTypeExtend.laofufanli))
            return;
        if (IsLaofuRecharge && laofuFanLiChangeTimeLabel != null)
        {
            _effectLaofuLeftTime = -1;
            laofuFanLiChangeTimeLabel.Invoke();
        }
        UpdateHasCanGetReward(CampEntranceType.laofufanli);
    }


    /// <summary>
    /// Recomputes all four remaining times from their stored end times rather than counting down.
    /// Missed or extra calls therefore cannot drift. Each activity's handle is cancelled once its
    /// time reaches 0, and all four tick events are raised on every call.
    /// </summary>
    private void Tick()
    {
        // For example, with an end of 4600 and SystemTime 4000 the remaining time is 600; past
        // 4600 it clamps to 0 instead of going negative.
        _effectLeftTime = Mathf.Max(0, _effectEndTime - Singleton<TimeManager>.Instance.SystemTime);
        _effectZhanliLeftTime = Mathf.Max(0, _effectZhanliEndTime - Singleton<TimeManager>.Instance.SystemTime);
        _effectTouziLeftTime = Mathf.Max(0, _effectTouziEndTime - Singleton<TimeManager>.Instance.SystemTime);
        _effectLaofuLeftTime = Mathf.Max(0, _effectLaofuEndTime - Singleton<TimeManager>.Instance.SystemTime);
        // Reaching 0 cancels only this activity's handle. The tick event below still fires, so
        // listeners see the final 0.
        if (_effectLeftTime <= 0 && _timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
        if (TickEvent != null)
            TickEvent();
        if (_effectZhanliLeftTime <= 0 && _zhanliTimer != null)
        {
            var optionMgr = Singleton<GameManager>.Instance.SystemUnLockMgr;
            _zhanliTimer.Cancel();
            _zhanliTimer = null;
        }

        if (zhanLiFanLiTickEvent != null)
            zhanLiFanLiTickEvent();

        if (_effectTouziLeftTime <= 0 && _touziTimer != null)
        {
            var optionMgr = Singleton<GameManager>.Instance.SystemUnLockMgr;
            _touziTimer.Cancel();
            _touziTimer = null;
        }

        if (touziFanLiTickEvent != null)
            touziFanLiTickEvent();

        if (_effectLaofuLeftTime <= 0 && _laofuTimer != null)
        {
            var optionMgr = Singleton<GameManager>.Instance.SystemUnLockMgr;
            _laofuTimer.Cancel();
            _laofuTimer = null;
        }

        if (laofuFanLiTickEvent != null)
        {
            laofuFanLiTickEvent();
        }
    }

    /// <summary>
    /// Maps the camp type to its list. An unknown type returns false, which callers treat the same
    /// as having nothing pending.
    /// </summary>
    private bool CheckIsGetAll(CampTypeExtend type)
    {
        if (type == CampTypeExtend.rechargeWelfare)
            return CheckIsGetAllFromList(RechrageInfoList);
        else if (type == CampTypeExtend.zhanlifanli)
            return CheckIsGetAllFromList(RechrageZhanliInfoList);
        else if (type == CampTypeExtend.touziFanli)
            return CheckIsGetAllFromList(RechrageTouZiInfoList);
        else if (type == CampTypeExtend.laofufanli)
            return CheckIsGetAllFromList(RechargeLaofuInfoList);
        return false;
    }

    /// <summary>
    /// Returns true as soon as one entry is Not_Reach or Reached. It returns false for an empty
    /// list or one with no such entries.
    /// </summary>
    private bool CheckIsGetAllFromList(List<RechargeWelfareInfo> welfareInfoList)
    {
        foreach (var item in welfareInfoList)
        {
            if (item.RewardState == CampRewardState.Not_Reach || item.RewardState == CampRewardState.Reached)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Assigning through the property always raises OnCanGetRewardEvent, even when the result has
    /// not changed.
    /// </summary>
    private void UpdateHasCanGetReward(CampEntranceType type)
    {
        HasRewardCanGet = HasReward(type);
    }

    /// <summary>
    /// Scans all four lists, whatever type is passed, and returns true if any entry is Reached. A
    /// claimable reward in one activity therefore marks all of them as having something to collect.
    /// </summary>
    public bool HasReward(CampEntranceType type)
    {
        var totalList = new List<List<RechargeWelfareInfo>>();
        totalList.Add(rechrageInfoList);
        totalList.Add(rechrageZhanliInfoList);
        totalList.Add(rechrageTouZiInfoList);
        totalList.Add(rechargeLaofuInfoList);
        for (int i = 0; i < totalList.Count; i++)
        {
            var info = totalList[i];
            for (int j = 0; j < info.Count; j++)
            {
                var curInfo = info[j];
                var states = curInfo.RewardState;
                if (states == CampRewardState.Reached)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Dispatches to the list for the entrance type. A type matching none of the four leaves every
    /// list unchanged.
    /// </summary>
    private void InitRechargeCampList(List<CampVoExtend> infoList, CampEntranceType type)
    {
        if (type == CampEntranceType.rechargeWelfare)
        {
            InitSingleRechargeCampList(infoList, rechrageInfoList);
        }
        if (type == CampEntranceType.zhanlifanli)
        {
            InitSingleRechargeCampList(infoList, rechrageZhanliInfoList);
        }
        if (type == CampEntranceType.touzifanli)
        {
            InitSingleRechargeCampList(infoList, rechrageTouZiInfoList);
        }
        if (type == CampEntranceType.laofufanli)
        {
            InitSingleRechargeCampList(infoList, rechargeLaofuInfoList);
        }
    }

    /// <summary>
    /// Clears the target list and rebuilds it with one new RechargeWelfareInfo per incoming entry,
    /// in the same order.
    /// </summary>
    private void InitSingleRechargeCampList(List<CampVoExtend> infoList, List<RechargeWelfareInfo> welfareInfoList)
    {
        welfareInfoList.Clear();
        for (int i = 0; i < infoList.Count; ++i)
        {
            var info = infoList[i];
            var campInfo = new RechargeWelfareInfo(info.Id, info.Describe, info.GetRewardItemList(), info.MainGroup, info.SubGroup, info.RewardState, info.MainTab, info.Ext1);
            welfareInfoList.Add(campInfo);
        }
    }

    private void UpdateRechargeCampList(List<CampVoExtend> info, CampEntranceType type)
    {      
        if (type == CampEntranceType.rechargeWelfare)
        {
            UpdateSingleRechargeCampList(info, rechrageInfoList);
        }
        if (type == CampEntranceType.zhanlifanli)
        {
            UpdateSingleRechargeCampList(info, rechrageZhanliInfoList);
        }
        if (type == CampEntranceType.touzifanli)
        {
            UpdateSingleRechargeCampList(info, rechrageTouZiInfoList);
        }
        if (type == CampEntranceType.laofufanli)
        {
            UpdateSingleRechargeCampList(info, rechargeLaofuInfoList);
        }
    }

    /// <summary>
    /// Matches incoming entries to existing ones by position, not by Id, and reuses objects where
    /// it can. Extra incoming entries are appended and surplus old ones are trimmed.
    /// </summary>
    private void UpdateSingleRechargeCampList(List<CampVoExtend> info, List<RechargeWelfareInfo> welfareInfoList)
    {
        for (int i = 0; i < info.Count; ++i)
        {
            var cInfo = info[i];
            RechargeWelfareInfo welfareInfo = null;
            if (i < welfareInfoList.Count)
            {
                welfareInfo = welfareInfoList[i];
                welfareInfo.UpdateInfo(cInfo.Id, cInfo.Describe, cInfo.GetRewardItemList(), cInfo.MainGroup, cInfo.SubGroup, cInfo.RewardState, cInfo.MainTab, cInfo.Ext1);
            }
            else
            {
                var info1 = new RechargeWelfareInfo(cInfo.Id, cInfo.Describe, cInfo.GetRewardItemList(), cInfo.MainGroup, cInfo.SubGroup, cInfo.RewardState, cInfo.MainTab, cInfo.Ext1);
                welfareInfoList.Add(info1);
            }
        }
        // For example, 5 stored entries and 3 incoming ones: indexes 0 to 2 are updated in place
        // and RemoveRange(3, 2) drops the last two.
        if (welfareInfoList.Count > info.Count)
        {
            welfareInfoList.RemoveRange(info.Count, welfareInfoList.Count - info.Count);
        }
    }

    /// <summary>
    /// Returns null for an unknown entrance type or when no entry in the chosen list has the Id.
    /// </summary>
    public RechargeWelfareInfo GetRechargeWelfare(int id, CampEntranceType type)
    {
        if (type == CampEntranceType.rechargeWelfare)
        {
            return GetRechargeWelfareFromList(rechrageInfoList, id);
        }
        if (type == CampEntranceType.zhanlifanli)
        {
            return GetRechargeWelfareFromList(rechrageZhanliInfoList, id);
        }
        if (type == CampEntranceType.touzifanli)
        {
            return GetRechargeWelfareFromList(rechrageTouZiInfoList, id);
        }
        if (type == CampEntranceType.laofufanli)
        {
            return GetRechargeWelfareFromList(rechargeLaofuInfoList, id);
        }
        return null;
    }

    /// <summary>
    /// Linear search by Id that returns the first match. A miss is logged only in debug builds.
    /// </summary>
    private RechargeWelfareInfo GetRechargeWelfareFromList(List<RechargeWelfareInfo> rechargeWelfareInfoList, int id)
    {
        for (int i = 0; i < rechargeWelfareInfoList.Count; i++)
        {
            var info = rechargeWelfareInfoList[i];
            if (info.Id == id)
            {
                return info;
            }
        }
        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("GetRechargeWelfare failed to get GetRechargeWelfareInfo for:{0}", id));
        }
        return null;
    }

    private void sortRechargeInfo()
    {
        rechrageInfoList.Sort(sort);
    }

    /// <summary>
    /// Orders by reward state (Reached first, Rewarded last, others in between), then by ascending
    /// Id. For example, Rewarded 1, Not_Reach 2 and Reached 3 sort to 3, 2, 1.
    /// </summary>
    private int sort(RechargeWelfareInfo a, RechargeWelfareInfo b)
    {
        if (a.RewardState == b.RewardState)
        {
            return a.Id.CompareTo(b.Id);
        }
        else if (a.RewardState == CampRewardState.Reached)
        {
            return -1;
        }
        else if (b.RewardState == CampRewardState.Reached)
        {
            return 1;
        }
        else if (a.RewardState == CampRewardState.Rewarded)
        {
            return 1;
        }
        else if (b.RewardState == CampRewardState.Rewarded)
        {
            return -1;
        }
        else
        {
            return a.Id.CompareTo(b.Id);
        }
    }

    /// <summary>
    /// Expects id to be present in the list for the type, since the result of GetRechargeWelfare is
    /// read without a null check. Not_Reach is reported as NotReach.
    /// </summary>
    private CampRewardState CanReward(int id, CampEntranceType type)
    {
        var info = GetRechargeWelfare(id, type);
        switch (info.RewardState)
        {
            case CampRewardState.Reached:
                return CampRewardState.Reached;
            case CampRewardState.Rewarded:
                return CampRewardState.Rewarded;
            case CampRewardState.Not_Reach:
                return CampRewardState.NotReach;
        }
        // Any state not listed above is treated as Reached, so ReqGetReward will send a claim for
        // it.
        return CampRewardState.Reached;
    }

    /// <summary>
    /// Sends a single claim (Times 1) only when the entry is Reached. The state is returned so the
    /// caller can react when nothing was sent.
    /// </summary>
    public CampRewardState ReqGetReward(int id, CampEntranceType type)
    {
        var state = CanReward(id, type);
        if (state == CampRewardState.Reached)
        {
            var message = new ReqCampRewardExtendMessage();
            message.CampId = id;
            message.Times = 1;
            Singleton<UnityNetWork>.Instance.SendMessage(message, false);
        }
        return state;
    }

    /// <summary>
    /// Trims whitespace before parsing. For example, " 50 " gives 50, while "abc" logs an error and
    /// gives 0.
    /// </summary>
    public static int ParseInt(string str)
    {
        int num = 0;
        string s = str.Trim();
        if (!Int32.TryParse(s, out num))
        {
            Debug.LogError(string.Format("Failed to parse string {0}", s));
        }
        return num;
    }

    /// <summary>
    /// Handles a deleted activity by re-running that type's refresh from the current main-camp
    /// data. If the main camp no longer exists, GetCampDic calls nothing.
    /// </summary>
    private void OnActivityChange(CampTypeExtend type)
    {
        var mgr = Singleton<GameManager>.Instance;
        if (type == CampTypeExtend.rechargeWelfare)
        {
            GetCampDic(type, UpdateRechargeWelfare);
        }
        if (type == CampTypeExtend.zhanlifanli)
        {
            GetCampDic(type, UpdatezhanLiFanLi);
        }
        if (type == CampTypeExtend.touziFanli)
        {
            GetCampDic(type, UpdateTouZiFanLi);
        }
        if (type == CampTypeExtend.laofufanli)
        {
            GetCampDic(type, UpdateLaofuFanli);
        }
    }

    /// <summary>
    /// Passes the main camp's dictionary to the given refresh method only when the main camp for
    /// the type exists; otherwise it does nothing.
    /// </summary>
    private void GetCampDic(CampTypeExtend type, Callback<Dictionary<int, List<CampVoExtend>>> Update)
    {
        var mgr = Singleton<GameManager>.Instance;
        if (mgr.CampSpecialMgr.GetMainCampByType(type) != null)
        {
            var rechargeCamp = mgr.CampSpecialMgr.GetMainCampByType(type).campDic;
            Update(rechargeCamp);
        }
    }
}
