/*
 * Tracks one charge-day activity and its single cumulative entry, built from records that the camp
 * special manager keeps for two entrance types. ChrageInfo and LeijiInfo are mutable holders whose
 * UpdateInfo overwrites every field in place, so the manager refreshes existing objects rather
 * than replacing them. Init subscribes to three manager events and starts a timer.
 * OnActiveitiesChange builds or refreshes both holders and the countdown, UpdateInfo patches
 * single records, OnActivityChange handles deletions, and Tick counts down against system time.
 * Listeners learn of changes through four Callback events, and Destroy detaches the subscriptions
 * and clears the data.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One day entry of the charge activity; Index holds the record's Condition string and is the key
/// that SortRank parses to order the list.
/// </summary>
public class ChrageInfo
{
    private string _index;
    private int _id;
    private int _mainGroup;
    private int _subGrop;
    private string _des;
    private List<CampBaseReward> _rewardInfo;
    private CampRewardState _rewardState;
    private List<TextTargetSystem> _targetSystem;
    private string _specialZhenLingId;
    private string _specialKnifeId;

    /// <summary>
    /// Delegates to UpdateInfo, so construction and later refreshes assign exactly the same fields.
    /// </summary>
    public ChrageInfo(int id, string des, List<CampBaseReward> rewardInfo, CampRewardState rewardState, List<TextTargetSystem> targetSystem,int mainGroup,int subGrop, string index ,string specialKnifeId = null,string specialZhenLingId =null)
    {
        UpdateInfo(id, des, rewardInfo, rewardState, targetSystem, mainGroup, subGrop, index, specialKnifeId, specialZhenLingId);
    }

    public string Index { get { return _index; } set { _index = value; } }
    public int Id { get { return _id; } set { _id = value; } }
    public int MainGroup { get { return _mainGroup; } set { _mainGroup = value; } }
    public int SubGrop { get { return _subGrop; } set { _subGrop = value; } }
        public string Des { get { return _des; } set { _des = value; } }
    public List<CampBaseReward> RewardInfo { get { return _rewardInfo; } set { _rewardInfo = value; } }
    public List<TextTargetSystem> TargetSystem { get { return _targetSystem; } set { _targetSystem = value; } }
    public CampRewardState RewardState { get { return _rewardState; } set { _rewardState = value; } }
    public string SpecialZhenLingId { get { return _specialZhenLingId; } set { _specialZhenLingId = value; } }
    public string SpecialKnifeId { get { return _specialKnifeId; } set { _specialKnifeId = value; } }

    /// <summary>
    /// Replaces every field, including the reward list reference, with the given values; the two
    /// special ids become null when omitted.
    /// </summary>
    public void UpdateInfo(int id, string des, List<CampBaseReward> rewardInfo, CampRewardState rewardState, List<TextTargetSystem> targetSystem, int mainGroup, int subGrop, string index, string specialKnifeId = null, string specialZhenLingId = null)
    {
        _id = id;
        _des = des;
        _rewardInfo = rewardInfo;
        _rewardState = rewardState;
        _targetSystem = targetSystem;
        _mainGroup = mainGroup;
        _subGrop = subGrop;
        _specialKnifeId = specialKnifeId;
        _specialZhenLingId = specialZhenLingId;
        _index = index;
    }
}

/// <summary>
/// Single cumulative entry of the activity; Numerator and Denominator carry the record's values
/// unchanged, and nothing here divides them.
/// </summary>
public class LeijiInfo
{

    private int _id;
    private int _mainGroup;
    private int _subGrop;
    private string _des;
    private List<CampBaseReward> _rewardInfo;
    private CampRewardState _rewardState;
    private int _numerator;
    private int _denominator;
    private List<TextTargetSystem> _targetSystem;

    private string _specialZhenLingId;
    private string _specialKnifeId;

    public LeijiInfo(int id, string des, List<CampBaseReward> rewardInfo, CampRewardState rewardState, int numerator, int denominator, List<TextTargetSystem> targetSystem, int mainGroup, int subGrop, string specialKnifeId = null, string specialZhenLingId = null)
    {
        UpdateInfo(id, des, rewardInfo, rewardState, numerator, denominator, targetSystem, mainGroup, subGrop, specialKnifeId, specialZhenLingId);
    }

    public int Id { get { return _id; } set { _id = value; } }
    public int MainGroup { get { return _mainGroup; } set { _mainGroup = value; } }
    public int SubGrop { get { return _subGrop; } set { _subGrop = value; } }
    public string Des { get { return _des; } set { _des = value; } }
    public List<CampBaseReward> RewardInfo { get { return _rewardInfo; } set { _rewardInfo = value; } }
    public int Numerator { get { return _numerator; } set { _numerator = value; } }
    public CampRewardState RewardState { get { return _rewardState; } set { _rewardState = value; } }
    public int Denominator { get { return _denominator; } set { _denominator = value; } }
    public List<TextTargetSystem> TargetSystem { get { return _targetSystem; } set { _targetSystem = value; } }
    public string SpecialZhenLingId { get { return _specialZhenLingId; } set { _specialZhenLingId = value; } }
    public string SpecialKnifeId { get { return _specialKnifeId; } set { _specialKnifeId = value; } }

    /// <summary>
    /// Overwrites all fields like ChrageInfo.UpdateInfo, but takes no index, so cumulative entries
    /// have no sort key.
    /// </summary>
    public void UpdateInfo(int id, string des, List<CampBaseReward> rewardInfo, CampRewardState rewardState, int numerator, int denominator, List<TextTargetSystem> targetSystem, int mainGroup, int subGrop, string specialKnifeId = null, string specialZhenLingId = null)
    {
        _id = id;
        _des = des;
        _rewardInfo = rewardInfo;
        _rewardState = rewardState;
        _numerator = numerator;
        _denominator = denominator;
        _targetSystem = targetSystem;
        _mainGroup = mainGroup;
        _subGrop = subGrop;
        _specialKnifeId = specialKnifeId;
        _specialZhenLingId = specialZhenLingId;
    }
}

public class NewContinueChargeDayMgr : GameSystem
{
    /// <summary>
    /// Id of the last charge record, in input order, whose state is Forbid or Reached; 0 when none
    /// qualifies. It is recomputed by InitHongActiveitList and UpdateHongActiveitList and reset on
    /// a fresh login.
    /// </summary>
    private int canReward = 0;
    private bool isOpen = false;

    List<ChrageInfo> chrageInfoList = new List<ChrageInfo>();
    /// <summary>
    /// Holds at most one LeijiInfo, built from the first record of the cumulative entrance; null
    /// means none is present, and UpdateInfo then ignores cumulative records.
    /// </summary>
    LeijiInfo leijiInfoList = null;

    private CampEntranceType _entranceType;
    private TimerEvent _timerEvent;
    /// <summary>
    /// Seconds left before the activity ends, or -1 when the latest charge record list was empty;
    /// -1 stops Tick from counting.
    /// </summary>
    private float _openLeftTime;
    /// <summary>
    /// System time at which the countdown reaches zero, computed as the left time plus the system
    /// time when the records arrived.
    /// </summary>
    private float _openTime;

    public event Callback CloseEvent;
    public event Callback OpenEvent;
    public event Callback TickEvent;
    public event Callback OnChrageDayEvent;

    public int CanReward
    {
        get { return canReward; }
        set { canReward = value; }
    }

    public CampEntranceType EntranceType
    {
        get
        {
            return _entranceType;
        }
        set
        {
            _entranceType = value;
        }
    }

    public bool IsOpen
    {
        get {
            return isOpen;
        }

        private set
        {
            isOpen = value;
        }
    }

    public List<ChrageInfo> ChrageInfoList { get { return chrageInfoList; } set { chrageInfoList = value; } }
    public LeijiInfo LeijiInfoList { get { return leijiInfoList; } set { leijiInfoList = value; } }

    public float OpenLeftTime
    {
        get { return _openLeftTime; }
    }

    //注册一些信息
    public override void Init()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        CampSpecialMgr campSpecialMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        campSpecialMgr.SingleCampVoChangedEvent += UpdateInfo;
        // OnActiveitiesChange looks up the charge records by this entrance type, so it must be set
        // before that event can fire.
        EntranceType = CampEntranceType.newContinueChargeDay;
        Singleton<GameManager>.Instance.CampSpecialMgr.OnActivitiesChangeEvent += OnActiveitiesChange;
        Singleton<GameManager>.Instance.CampSpecialMgr.OnDeleteActivityEvent += OnActivityChange;

        // Tick is driven by the timer manager on unscaled time.
        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0f, Tick, 0, 1f, TimeType.Unscaled);
    }

    private void Tick()
    {
        // Nothing to count while closed or while no countdown is known (-1).
        if (!IsOpen || _openLeftTime == -1f)
        {
            return;
        }

        float curTime = Singleton<TimeManager>.Instance.SystemTime;
        // Recomputed from the stored end time rather than decremented, so late ticks cannot drift,
        // and clamped at zero. Example: _openTime 4600 and SystemTime 4000 give 600.
        _openLeftTime = Mathf.Max(0, _openTime - curTime);

        // On expiry, listeners are told to close and the NewContinueChargeDay unlock state is set
        // to false.
        if (_openLeftTime <= 0)
        {
            if (CloseEvent != null)
            {
                CloseEvent();
            }
            UpdateSystemUnlock();
        }

        // TickEvent fires on every counted tick, including the expiring one, after any close
        // handling.
        if (TickEvent != null)
        {
            TickEvent();
        }
    }

    public override void OnLogin(bool isInit)
    {
        // Only a fresh login resets the state; other login calls keep the current lists.
        if (!isInit)
        {
            return;
        }

        canReward = 0;
        isOpen = false;
        ClearList();
    }

    /// <summary>
    /// Empties the charge list in place, so anyone holding ChrageInfoList still holds the live list
    /// object.
    /// </summary>
    private void ClearList()
    {
        leijiInfoList = null;
        chrageInfoList.Clear();
    }

    /// <summary>
    /// 析构阶段
    /// </summary>
    public override void Destroy()
    {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;

        // Removes the same three handlers that Init attached.
        Singleton<GameManager>.Instance.CampSpecialMgr.OnActivitiesChangeEvent -= OnActiveitiesChange;
        Singleton<GameManager>.Instance.CampSpecialMgr.OnDeleteActivityEvent -= OnActivityChange;
        Singleton<GameManager>.Instance.CampSpecialMgr.SingleCampVoChangedEvent -= UpdateInfo;

        ClearList();
    }

    /// <summary>
    /// Patches one changed record in place and ignores records of other types. Nothing is created
    /// here, so a record only applies once OnActiveitiesChange has built the lists.
    /// </summary>
    void UpdateInfo(CampVoExtend info)
    {
        if (info.Type != CampTypeExtend.newRechargeDay && info.Type != CampTypeExtend.newCountinue)
        {
            return;
        }

        if (info.Type == CampTypeExtend.newRechargeDay)
        {
            if (chrageInfoList.Count == 0)
            {
                return;
            }
            // Every entry with a matching Id is overwritten, and its Index may change, which is
            // why the list is re-sorted afterwards.
            for (int i = 0; i < chrageInfoList.Count; i++)
            {
                ChrageInfo tempChrage = null;
                if (info.Id == chrageInfoList[i].Id)
                {
                    tempChrage = chrageInfoList[i];
                    tempChrage.UpdateInfo(info.Id, info.Describe, info.GetRewardItemList(), info.RewardState, info.TargetSystem, info.MainGroup, info.SubGroup, info.Condition, info.Ext3, info.Ext4);
                }
            }
            sortLianXu();
        }
        else if (info.Type == CampTypeExtend.newCountinue)
        {
            if (leijiInfoList == null)
            {
                return;
            }
            // The cumulative record overwrites the single entry whatever its Id.
            leijiInfoList.UpdateInfo(info.Id, info.Describe, info.GetRewardItemList(), info.RewardState, info.Numerator, info.Denominator, info.TargetSystem, info.MainGroup, info.SubGroup, info.Ext3, info.Ext4);
        }

        // Listeners are notified for either type after the data is updated.
        if (OnChrageDayEvent != null)
        {
            OnChrageDayEvent();
        }
    }

    // 收到活动状态变化(注意这里一定要放到最前面，保证存储数据的一直性)
    void OnActiveitiesChange()
    {
        GameManager manager = Singleton<GameManager>.Instance;
        Dictionary<int, List<CampVoExtend>> chrageCampInfoDic = manager.CampSpecialMgr.GetInfoDicByEntranceType(EntranceType);

        // No charge records means the activity is closed; the cumulative entry and the charge list
        // are left as they are.
        if (chrageCampInfoDic == null || chrageCampInfoDic.Count == 0)
        {
            //活动未开启
            IsOpen = false;
            if (null != CloseEvent)
                CloseEvent();
            return;
        }


        Dictionary<int, List<CampVoExtend>> leijiCampInfoDic = manager.CampSpecialMgr.GetInfoDicByEntranceType(CampEntranceType.newCountinue);
        // Only the first record of the first cumulative list is used. An empty list leaves any
        // existing entry untouched, while a missing or empty dictionary clears it.
        if (leijiCampInfoDic != null && leijiCampInfoDic.Count != 0)
        {
            List<CampVoExtend> infoLeiji = System.Linq.Enumerable.First(leijiCampInfoDic).Value;
            if (infoLeiji.Count != 0 && leijiInfoList == null)
            {
                NewInitHongActiveitList(infoLeiji);
            }
            else if (infoLeiji.Count != 0 && leijiInfoList != null)
            {
                NewUpdateHongActiveitList(infoLeiji);
            }
        }
        else
        {
            leijiInfoList = null;
        }

        // Only the first dictionary value feeds the charge entries; the dictionary is known to be
        // non-empty at this point.
        List<CampVoExtend> info = System.Linq.Enumerable.First(chrageCampInfoDic).Value;
        //获取红点活动倒计时
        float curTime = Singleton<TimeManager>.Instance.SystemTime;

        // The countdown comes from the first record. -1 marks it unknown and keeps the previous
        // _openTime. Example: LeftTime 3600 at SystemTime 1000 sets _openTime to 4600.
        _openLeftTime = info.Count != 0 ? info[0].LeftTime : -1f;
        if (_openLeftTime != -1)
        {
            _openTime = _openLeftTime + curTime;
        }
        // An empty charge list is built fresh; otherwise existing entries are reused. An empty
        // record list changes neither.
        if (info.Count != 0 && chrageInfoList.Count == 0)
        {
            InitHongActiveitList(info);
        }
        else if (info.Count != 0 && chrageInfoList.Count != 0)
        {
            UpdateHongActiveitList(info);
        }

        // Data listeners run before IsOpen becomes true and OpenEvent fires.
        if (OnChrageDayEvent != null)
        {
            OnChrageDayEvent();
        }

        IsOpen = true;
        if (null != OpenEvent)
            OpenEvent();
    }

    // 初始化黄活动信息
    void InitHongActiveitList(List<CampVoExtend> info)
    {
        // canReward ends as the Id of the last qualifying record in input order, taken before the
        // list is sorted.
        canReward = 0;
        for (int i = 0; i < info.Count; i++)
        {
            CampVoExtend campVoExtendInfo = info[i];
            ChrageInfo chrageInfo = new ChrageInfo(campVoExtendInfo.Id, campVoExtendInfo.Describe, campVoExtendInfo.GetRewardItemList(), campVoExtendInfo.CampRewardState, campVoExtendInfo.TargetSystem, campVoExtendInfo.MainGroup, campVoExtendInfo.SubGroup, campVoExtendInfo.Condition, campVoExtendInfo.Ext3, campVoExtendInfo.Ext4);
            chrageInfoList.Add(chrageInfo);

            if (campVoExtendInfo.RewardState == CampRewardState.Forbid || campVoExtendInfo.RewardState == CampRewardState.Reached)
            {
                canReward = campVoExtendInfo.Id;
            }
        }
        sortLianXu();
    }

    // 加载红的活动
    void UpdateHongActiveitList(List<CampVoExtend> info)
    {
        canReward = 0;
        for (int i = 0; i < info.Count; i++)
        {
            CampVoExtend campVoExtendInfo = info[i];
            ChrageInfo tempChrage = null;
            // Entries are matched by position, not by Id. Slot i is overwritten with record i,
            // extra records are appended, and surplus entries are trimmed. Example: 5 entries and
            // 3 records update slots 0 to 2, then RemoveRange(3, 2) drops the rest.
            if (i < chrageInfoList.Count)
            {
                tempChrage = chrageInfoList[i];
                tempChrage.UpdateInfo(campVoExtendInfo.Id, campVoExtendInfo.Describe, campVoExtendInfo.GetRewardItemList(), campVoExtendInfo.CampRewardState, campVoExtendInfo.TargetSystem, campVoExtendInfo.MainGroup, campVoExtendInfo.SubGroup, campVoExtendInfo.Condition, campVoExtendInfo.Ext3, campVoExtendInfo.Ext4);
            }
            else
            {
                ChrageInfo chrageInfo = new ChrageInfo(campVoExtendInfo.Id, campVoExtendInfo.Describe, campVoExtendInfo.GetRewardItemList(), campVoExtendInfo.CampRewardState, campVoExtendInfo.TargetSystem, campVoExtendInfo.MainGroup, campVoExtendInfo.SubGroup, campVoExtendInfo.Condition, campVoExtendInfo.Ext3, campVoExtendInfo.Ext4);
                chrageInfoList.Add(chrageInfo);
            }

            if (campVoExtendInfo.RewardState == CampRewardState.Forbid || campVoExtendInfo.RewardState == CampRewardState.Reached)
            {
                canReward = campVoExtendInfo.Id;
            }
        }
        if (chrageInfoList.Count > info.Count)
        {
            chrageInfoList.RemoveRange(info.Count, chrageInfoList.Count - info.Count);
        }
        sortLianXu();
    }

    void sortLianXu()
    {
        // List.Sort is not stable, so entries with equal Index may swap order.
        chrageInfoList.Sort(SortRank);
    }

    /// <summary>
    /// Orders by Index read as an integer, so "3" comes before "10" (3 - 10 = -7). An Index that
    /// fails to parse counts as 0 and sorts with index 0.
    /// </summary>
    int SortRank(ChrageInfo a, ChrageInfo b)
    {
        int aa = 0;
        int bb = 0;

        int.TryParse(a.Index, out aa);
        int.TryParse(b.Index, out bb);

        return aa - bb;
    }

    // 初始化黄活动信息
    void NewInitHongActiveitList(List<CampVoExtend> info)
    {
        // The caller has already checked that info is non-empty; records past the first are
        // ignored.
        CampVoExtend campVoExtendInfo = info[0];
        LeijiInfo leijiInfo = new LeijiInfo(campVoExtendInfo.Id, campVoExtendInfo.Describe, campVoExtendInfo.GetRewardItemList(), campVoExtendInfo.CampRewardState, campVoExtendInfo.Numerator, campVoExtendInfo.Denominator, campVoExtendInfo.TargetSystem, campVoExtendInfo.MainGroup, campVoExtendInfo.SubGroup, campVoExtendInfo.Ext3, campVoExtendInfo.Ext4);
        leijiInfoList = leijiInfo;
    }

    // 加载红的活动
    void NewUpdateHongActiveitList(List<CampVoExtend> info)
    {
        CampVoExtend campVoExtendInfo = info[0];
        leijiInfoList.UpdateInfo(campVoExtendInfo.Id, campVoExtendInfo.Describe, campVoExtendInfo.GetRewardItemList(), campVoExtendInfo.CampRewardState, campVoExtendInfo.Numerator, campVoExtendInfo.Denominator, campVoExtendInfo.TargetSystem, campVoExtendInfo.MainGroup, campVoExtendInfo.SubGroup, campVoExtendInfo.Ext3, campVoExtendInfo.Ext4);
    }
    /// <summary>
    /// A deleted charge activity closes without clearing its lists, while a deleted cumulative
    /// activity only drops its entry.
    /// </summary>
    void OnActivityChange(CampTypeExtend type)
    {
        if (type == CampTypeExtend.newRechargeDay)
        {
            IsOpen = false;
            if (null != CloseEvent)
                CloseEvent();
        }
        if (type == CampTypeExtend.newCountinue)
        {
            leijiInfoList = null;
        }
    }

    void UpdateSystemUnlock()
    {
        SystemUnlockMgr systemUnlockMgr = Singleton<GameManager>.Instance.SystemUnLockMgr;
        // Passes false as the unlock state of the NewContinueChargeDay system.
        systemUnlockMgr.UpdateSystemUnlockState(SystemType.NewContinueChargeDay, false);
    }
}
