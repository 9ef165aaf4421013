/*
 * Tracks the server-sent state of two rank events, recharge and consume, and exposes it to UI code
 * through events and query methods. The constructor subscribes to two protocol messages. A sync
 * message rebuilds both slots of infoArr, updates the system unlock state and raises
 * OnResSyncInfoEvent. A rank-list reply, requested by OpenPanelCommand, fills the day and total
 * rank data of open slots only. While any slot is open, a timer from TimerEventMgr drives Tick,
 * which counts down TodayLeftTime and raises OnTickEvent. Destroy unsubscribes and cancels that
 * timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class RechargeRankMgr : GameSystem {

    public enum RankType {
        Recharge = 0,       //限时冲榜         1
        Consume = 1,        //消费冲榜         2
        /// <summary>
        /// Count doubles as the "nothing open" result of GetOpenRankType, and All means both slots
        /// are open; neither is a valid index into infoArr.
        /// </summary>
        Count = 2,
        All = 3,
    }

    public enum ShowType {
        OneDay = 0,      //每日冲榜   
        All = 1,
    }

    public enum OpenType {
        Close = 0,
        Open = 1,
    }

    public enum ContentType {
        /// <summary>
        /// Values arrive in RechargeRankBean.Type; ResRechargeRankList routes 1 and 2 to the
        /// recharge slot and every other value to the consume slot.
        /// </summary>
        RechargeOneDay =1 ,
        RechargeAll = 2,
        ConsumeOneDay = 3,
        ConsumeAll = 4,
    }

    public event Callback OnTickEvent;
    public event Callback OnRechargeRankListEvent;
    public event Callback OnRankingRewardListEvent;
    public event Callback OnResSyncInfoEvent;
    public event Callback OnRankCloseEvent;

    TimerEvent _timerEvent;
    float _leftTime;
    /// <summary>
    /// Indexed by (int)RankType: slot 0 is recharge and slot 1 is consume. Both slots stay null
    /// until the first sync message.
    /// </summary>
    RechargeRankInfo[] infoArr = new RechargeRankInfo[2];
	/// <summary>
	/// Number of open slots from the latest sync, from 0 to 2.
	/// </summary>
	int _openNum;
	public int OpenNum { get { return _openNum; } }
    /// <summary>
    /// True when at least one slot is non-null and open.
    /// </summary>
    public bool IsOpen { get {
            bool a = false;
            for (int i = 0; i < infoArr.Length; i++)
            {
                if (infoArr[i] != null && infoArr[i].IsOpen)
                {
                    a = true;
                    break;
                }
            }
            return a;
        } }
    public bool IsRechargeOpen { get {
            RechargeRankInfo _info = infoArr[(int)RankType.Recharge];
            if (_info == null || !_info.IsOpen)
            {
                return false;
            }
            return true;
        } }

    public RechargeRankMgr() {
        Protocol pto = Singleton<UnityNetWork>.Instance.Protocol;
        pto.OnResSyncRechargeRankMessage += ResSyncRechargeRank;
        pto.OnResRechargeRankListMessage += ResRechargeRankList;
    }

    void ResSyncRechargeRank(Message arg)
    {
        ResSyncRechargeRankMessage args = arg as ResSyncRechargeRankMessage;
        // Reset before recounting so repeated syncs don't accumulate; with both slots open,
        // FixRankData leaves it at 2.
        _openNum = 0;
        FixRankData(args.Recharge, RankType.Recharge);
        FixRankData(args.Consume, RankType.Consume);
        // Called after both slots are replaced, so IsOpen reflects the new data only.
        SetUnlockState(IsOpen);
        if (OnResSyncInfoEvent != null)
        {
            OnResSyncInfoEvent();
        }
    }

    private void FixRankData(RechargeRankDate data, RankType type)
    {
        // A fresh object replaces the slot on every sync, so DayRank and SumRank received earlier
        // are dropped until the next list reply. A closed slot keeps only its type and IsOpen =
        // false.
        RechargeRankInfo _info = new RechargeRankInfo(type, data.Type == (int)OpenType.Open);
        if (_info.IsOpen)
        {
            _info.StartTime = data.StartTime;
            _info.EndTime = data.EndTime;
            _info.TodayLeftTime = data.TodayLeftTime;
            _info.DayReward.AddRange(data.GetDayReward());
            _info.SumReward.AddRange(data.GetSumReward());

            // Only one timer exists at a time; CancelTimer nulls the field, so a later sync that
            // opens a slot creates a new one.
            if (_timerEvent == null)
            {
                _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1, TimeType.Unscaled);
            }
            _openNum++;
        }
        infoArr[(int)type] = _info;
    }

    void ResRechargeRankList(Message arg)
    {
        ResRechargeRankListMessage args = arg as ResRechargeRankListMessage;
        List<RechargeRankBean> dateList = args.GetRankInfo();
        for (int i = 0; i < dateList.Count; i++)
        {
            RechargeRankBean tempInfo = dateList[i];
            // The cast is unchecked; a value outside ContentType falls through to the consume
            // branch below.
            ContentType tempContentType = (ContentType)tempInfo.Type;
            if (tempContentType == ContentType.RechargeAll || tempContentType == ContentType.RechargeOneDay)
            {
                RechargeRankInfo _info = infoArr[(int)RankType.Recharge];
                if (_info == null || !_info.IsOpen)
                {
                    if (Global.DEBUG)
                    {
                        Debug.LogWarning("receive recharge rank!but this is not open!");

                    }
                }
                else
                {
                    if (tempContentType == ContentType.RechargeOneDay)
                    {
                        _info.DayRank = tempInfo;
                    }
                    else
                    {
                        _info.SumRank = tempInfo;
                    }
                }
            }
            else
            {
                // Inside this branch, any type other than ConsumeOneDay is stored as SumRank.
                RechargeRankInfo _info = infoArr[(int)RankType.Consume];
                if (_info == null || !_info.IsOpen)
                {
                    if (Global.DEBUG)
                    {
                        Debug.LogWarning("receive consume rank!but this is not open!");

                    }
                }
                else
                {
                    if (tempContentType == ContentType.ConsumeOneDay)
                    {
                        _info.DayRank = tempInfo;
                    }
                    else
                    {
                        _info.SumRank = tempInfo;
                    }
                }
            }
        }
        // Raised even when every entry was dropped because its slot was closed.
        if (OnRechargeRankListEvent != null) {
            OnRechargeRankListEvent();
        }
    }

    public void OpenPanelCommand() {
        ReqRechargeRankListMessage message = new ReqRechargeRankListMessage();
        // The reply is handled by ResRechargeRankList, which ignores rank data for slots the last
        // sync did not mark open.
        Singleton<UnityNetWork>.Instance.SendMessage(message, false);
    }

    public override void OnLogin(bool isInit)
    {
        base.OnLogin(isInit);
    }

    public override void Destroy ()
	{
        base.Destroy();
        // The singleton is checked for null here before unsubscribing.
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            Protocol pto = network.Protocol;
            pto.OnResRechargeRankListMessage -= ResRechargeRankList;
            pto.OnResSyncRechargeRankMessage -= ResSyncRechargeRank;
        }
        // Without this, the timer would keep calling Tick on a destroyed manager.
        CancelTimer();
    }

    void CancelTimer()
    {
        if (_timerEvent != null) {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
    }

    void Tick() {
        // Stops the timer once a sync has closed both slots; FixRankData creates a new one if a
        // slot reopens.
        if (IsOpen == false)
        {
            CancelTimer();
            return;
        }
        float t = Singleton<TimeManager>.Instance.SystemTime;
        for (int i = 0; i < infoArr.Length; i++)
        {
            RechargeRankInfo _info = infoArr[i];
            if (_info != null && _info.IsOpen)
            {
                // The -= lowers the field first, and Max then clamps it, so 0.5 becomes -0.5 and
                // is stored as 0.
                _info.TodayLeftTime = Mathf.Max(0, _info.TodayLeftTime-=1);
            }
        }
        if (OnTickEvent!=null) {
            OnTickEvent();
        }
    }

    void SetUnlockState(bool isOpen)
    {
        // OnRankCloseEvent fires on every sync that leaves both slots closed, not only when a slot
        // changes from open to closed.
        Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.RechargeRank, isOpen, 0);

        //专场如果关闭
        if (!isOpen && OnRankCloseEvent != null)
        {
            OnRankCloseEvent();
        }
    }

    public RechargeRankInfo GetRankInfoByType(RankType _rankType)
    {
        // Returns null both for a slot that has not been synced and for a closed slot, so callers
        // need only one null check.
        RechargeRankInfo _info = infoArr[(int)_rankType];
        if (_info == null || !_info.IsOpen)
        {
            return null;
        }
        return _info;
    }

    /// <summary>
    /// 通过冲榜类型和显示页签，得到冲榜列表
    /// </summary>
    public RechargeRankBean GetRankListByTypeAndShowType(RankType _rankType, ShowType _showType)
    {
        RechargeRankInfo _info = GetRankInfoByType(_rankType);
        if (_info != null)
        {
            // Any ShowType other than OneDay gives SumRank. The result is null while no list reply
            // has arrived since the last sync.
            return (_showType == ShowType.OneDay) ? _info.DayRank : _info.SumRank;
        }

        return null;
    }

    /// <summary>
    /// 获取当前开启的排行榜在枚举中的顺序
    /// </summary>
    public RankType GetOpenRankType()
    {
        // Trace: only consume open gives i=1, so Consume. Both open gives Recharge at i=0, then
        // All at i=1. Nothing open leaves Count.
        RankType _type = RankType.Count;
        for (int i = 0; i < infoArr.Length; i++)
        {
            RechargeRankInfo _info = infoArr[i];
            if (_info != null && _info.IsOpen)
            {
                if (_type == RankType.Count)
                {
                    _type = (RankType)i;    //找到对应页签
                }
                else
                {
                    _type = RankType.All;       //两个页签全开
                }
            }
        }

        return _type;
    }

    /// <summary>
    /// One instance per slot, rebuilt on each sync. StartTime and EndTime are kept as the strings
    /// the server sent.
    /// </summary>
    public class RechargeRankInfo
    {
        public bool IsOpen;
        public string StartTime;
        public string EndTime;
        public float TodayLeftTime;
        public RankType type;
        public RechargeRankBean DayRank;
        public RechargeRankBean SumRank;
        public List<RankingReward> DayReward = new List<RankingReward>();
        public List<RankingReward> SumReward = new List<RankingReward>();
        public RechargeRankInfo(RankType type, bool isOpen) {
            this.type = type;
            IsOpen = isOpen;
        }
    }

}
