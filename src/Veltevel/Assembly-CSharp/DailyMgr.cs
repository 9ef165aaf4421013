/*
 * Tracks the player's daily missions and their claim states, keeping them in a list sorted for
 * display and a dictionary keyed by mission id. Server responses arrive through protocol handlers
 * subscribed in the constructor, while level, VIP and month-card changes arrive through events
 * hooked in Init. Each handler updates mission status, re-sorts the list where it changes order,
 * and raises events so listeners can redraw. Month-card missions get their status from whether the
 * matching card is owned, not from progress. Missions count as open only once the player reaches
 * the level in setting 1.
 */
using System;
using System.Collections.Generic;

public class DailyMgr : GameSystem
{
    /// <summary>
    /// Latches to true once the level requirement is met; only OnStart with isInit clears it again.
    /// </summary>
    private bool _isDailyMissionOpen = false;
    private bool _quickCompleteStatus = false;
    /// <summary>
    /// Display order with claimable missions first; every entry must also be in
    /// _dailyMissionInfosDic, and each handler that changes membership updates both.
    /// </summary>
    private List<DailyMissionInfo> _dailyMissionInfosList = new List<DailyMissionInfo>();
    private Dictionary<int, DailyMissionInfo> _dailyMissionInfosDic = new Dictionary<int, DailyMissionInfo>();
    /// <summary>
    /// Ids of missions in the Completed state, meaning finished but not yet claimed; rebuilt from
    /// scratch by UpdateFinishedDailyMission.
    /// </summary>
    private List<int> _finishedDailyMissions = new List<int>();
    /// <summary>
    /// Items from the config of the most recently claimed mission, replaced on each successful
    /// claim.
    /// </summary>
    private List<RewardItem> _rewardList = new List<RewardItem>();
    private List<CardInfo> _monthCardInfo = new List<CardInfo>();

    /// <summary>
    /// Raised with the mission id and its new status after a single mission update from the server.
    /// </summary>
    public event Callback<int, CondtionRewardMissionStatus> OnDaiyMissionChangeEvent;
    public event Callback OnRefreshDailyMissionEvent;
    public event Callback OnFinishedDailyMissionChangeEvent;
    public event Callback<int> OnDailyMissionRewardedEvent;
    public event Callback OnQuickCompleteChangeEvent;
    public event Callback OnResetDailyMissionEvent;

    /// <summary>
    /// Protocol handlers are hooked here rather than in Init, so server messages can be handled
    /// from construction on.
    /// </summary>
    public DailyMgr()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResDailyMissionInfosMessage += new MessageEvent.MessageDelegate(ResDailyMissionInfos);
        protocol.OnResDailyMissionInfoMessage += new MessageEvent.MessageDelegate(ResDailyMissionInfo);
        protocol.OnResDailyMissionRewardMessage += new MessageEvent.MessageDelegate(ResDailyMissionReward);
        protocol.OnResRefreshDailyMissionMessage += new MessageEvent.MessageDelegate(ResRefreshDailyMission);
        protocol.OnResActiveDailyMissionMessage += new MessageEvent.MessageDelegate(ResActiveDailyMission);
    }

    /// <summary>
    /// Needs GameManager's MainPlayer, VipMgr and MonthCardMgr to exist already, since it
    /// subscribes to events on each of them.
    /// </summary>
    public override void Init()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gameMgr.VipMgr.OnVipPrivilegeChangeEvent += new Callback(OnVipPrivilegeChange);
        gameMgr.MonthCardMgr.OnMonthCardValidityChangedEvent += new Callback<int, MonthCardMgr.ValidityChangedType, int>(OnMonthCardValidityChanged);
        gameMgr.MonthCardMgr.OnPurchasedMonthCardEvent += new Callback<int, bool>(OnPurchasedMonthCard);

        if (_monthCardInfo.Count == 0)
        {
            CardInfo info = new CardInfo() { missionId = 17, cardType = MonthCard.MonthCardType.Normal };
            _monthCardInfo.Add(info);
            info = new CardInfo() { missionId = 18, cardType = MonthCard.MonthCardType.Normal };
            _monthCardInfo.Add(info);
            info = new CardInfo() { missionId = 17, cardType = MonthCard.MonthCardType.Normal };
            _monthCardInfo.Add(info);
        }
    }

    /// <summary>
    /// Unsubscribing with new delegate instances works because delegates compare equal by target
    /// and method; the null checks let teardown proceed when either singleton is already gone.
    /// </summary>
    public override void Destroy()
    {
        UnityNetWork unClient = Singleton<UnityNetWork>.Instance;
        if (unClient != null)
        {
            Protocol protocol = unClient.Protocol;
            protocol.OnResDailyMissionInfosMessage -= new MessageEvent.MessageDelegate(ResDailyMissionInfos);
            protocol.OnResDailyMissionInfoMessage -= new MessageEvent.MessageDelegate(ResDailyMissionInfo);
            protocol.OnResDailyMissionRewardMessage -= new MessageEvent.MessageDelegate(ResDailyMissionReward);
            protocol.OnResRefreshDailyMissionMessage -= new MessageEvent.MessageDelegate(ResRefreshDailyMission);
            protocol.OnResActiveDailyMissionMessage -= new MessageEvent.MessageDelegate(ResActiveDailyMission);
        }

        GameManager gameMan = Singleton<GameManager>.Instance;
        if (gameMan != null)
        {
            gameMan.MainPlayer.OnPlayerAttributeChangedEvent -= new Callback<PlayerAttributeType, int>(OnPlayerAttributeChanged);
            gameMan.VipMgr.OnVipPrivilegeChangeEvent -= new Callback(OnVipPrivilegeChange);
            gameMan.MonthCardMgr.OnMonthCardValidityChangedEvent -= new Callback<int, MonthCardMgr.ValidityChangedType, int>(OnMonthCardValidityChanged);
            gameMan.MonthCardMgr.OnPurchasedMonthCardEvent -= new Callback<int, bool>(OnPurchasedMonthCard);
        } 

    }

    /// <summary>
    /// Calls other than the initial one return without touching state; on init the open flag is
    /// cleared and the current level is re-evaluated.
    /// </summary>
    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        _isDailyMissionOpen = false;
        // The Level attribute type with a change of 0 forces the level check using the player's
        // current level.
        OnPlayerAttributeChanged(PlayerAttributeType.Level, 0);
        UpdateQuickCompleteStatus();
    }

    /// <summary>
    /// Opens daily missions when the level first reaches the requirement, then adds a local
    /// NotComplete entry for each config whose NeedLevel is at or below the player's level and that
    /// is not already known. For example, at level 10 a config needing level 12 is skipped, and one
    /// needing level 8 is added if missing.
    /// </summary>
    private void OnPlayerAttributeChanged(PlayerAttributeType attType, int changeValue)
    {
        if (attType != PlayerAttributeType.Level)
            return;

        ConfigManager configMan = Singleton<ConfigManager>.Instance;
        GameManager gameMan = Singleton<GameManager>.Instance;
        int playerLevel = gameMan.MainPlayer.PlayerInfo.PlayerLevel;
        if (!_isDailyMissionOpen)
        {
            DailySetting setting = configMan.DailySetting.GetConfigById(1);
            _isDailyMissionOpen = (playerLevel >= setting.NeedPlayerLevel);
            if (_isDailyMissionOpen)
            {
                // The unlock state is pushed only on the transition to open, because the flag is
                // latched and this branch is not re-entered.
                gameMan.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.DailyTask, true, 0);
            }
        }
        if (!_isDailyMissionOpen)
        {
            return;
        }

        List<DailyConfig> configs = configMan.DailyConfig.ConfigList;
        bool addNewMission = false;
        for (int i = 0, cfgCount = configs.Count; i < cfgCount; i++)
        {
            DailyConfig cfg = configs[i];
            if (cfg.NeedLevel > playerLevel)
                continue;

            DailyMissionInfo info = FindDailyMissionInfo(cfg.Id);
            if (info == null)
            {
                info = new DailyMissionInfo();
                info.MissionId = cfg.Id;
                info.Value = 0;
                info.Status = (int)CondtionRewardMissionStatus.NotComplete;

                _dailyMissionInfosList.Add(info);
                _dailyMissionInfosDic.Add(info.MissionId, info);

                addNewMission = true;
            }
        }

        // Sorting and the refresh event happen only when something was added, so level-ups that
        // unlock nothing raise no event.
        if (addNewMission)
        {
            _dailyMissionInfosList.Sort(SortMissionList);
            if (OnRefreshDailyMissionEvent != null)
            {
                OnRefreshDailyMissionEvent();
            }
        }
    }

    private void OnVipPrivilegeChange()
    {
        if (UpdateQuickCompleteStatus() && OnQuickCompleteChangeEvent != null)
        {
            OnQuickCompleteChangeEvent();
        }
    }

    /// <summary>
    /// Returns true only when the FastDailyMission privilege state differs from the cached value,
    /// so callers raise their event on real changes only.
    /// </summary>
    private bool UpdateQuickCompleteStatus()
    {
        bool oldStatus = _quickCompleteStatus;
        PrivilegeInfo privilegeInfo = Singleton<GameManager>.Instance.VipMgr.GetVipInfo(PrivilegeID.FastDailyMission);
        _quickCompleteStatus = privilegeInfo.IsFunctionOpen();
        return _quickCompleteStatus != oldStatus;
    }

    /// <summary>
    /// Raises its event on every call, even when the set of finished ids is unchanged.
    /// </summary>
    private void UpdateFinishedDailyMission()
    {
        _finishedDailyMissions.Clear();
        for (int i = 0; i < _dailyMissionInfosList.Count; i++)
        {
            DailyMissionInfo missionInfo = _dailyMissionInfosList[i];
            if (missionInfo.Status == (int)CondtionRewardMissionStatus.Completed)
            {
                _finishedDailyMissions.Add(missionInfo.MissionId);
            }
        }

        if (OnFinishedDailyMissionChangeEvent != null)
        {
            OnFinishedDailyMissionChangeEvent();
        }
    }

    /// <summary>
    /// Orders Completed missions first, then NotComplete, then all other statuses such as Rewarded,
    /// breaking ties within each group by the config Order. For example, a Rewarded mission with
    /// Order 1 sorts after a NotComplete one with Order 9.
    /// </summary>
    private static int SortMissionList(DailyMissionInfo a, DailyMissionInfo b)
    {
        if(a.Status == (int)CondtionRewardMissionStatus.Completed 
            && b.Status == (int)CondtionRewardMissionStatus.Completed)
        {
            return CompareMissionByOrder(a.MissionId, b.MissionId);
        }
        else if(a.Status == (int)CondtionRewardMissionStatus.Completed 
            && b.Status != (int)CondtionRewardMissionStatus.Completed)
        {
            return -1;
        }
        else if(a.Status != (int)CondtionRewardMissionStatus.Completed 
            && b.Status == (int)CondtionRewardMissionStatus.Completed)
        {
            return 1;
        }

        if(a.Status == (int)CondtionRewardMissionStatus.NotComplete 
            && b.Status == (int)CondtionRewardMissionStatus.NotComplete)
        {
            return CompareMissionByOrder(a.MissionId, b.MissionId);
        }
        else if(a.Status == (int)CondtionRewardMissionStatus.NotComplete 
            && b.Status != (int)CondtionRewardMissionStatus.NotComplete)
        {
            return -1;
        }
        else if(a.Status != (int)CondtionRewardMissionStatus.NotComplete 
            && b.Status == (int)CondtionRewardMissionStatus.NotComplete)
        {
            return 1;
        }

        return CompareMissionByOrder(a.MissionId, b.MissionId);
    }

    /// <summary>
    /// Returns -1, 1 or 0 by comparing Order directly, which avoids the overflow that subtracting
    /// two large values could cause.
    /// </summary>
    private static int CompareMissionByOrder(int a, int b)
    {
        DailyConfigs missionConfigs = Singleton<ConfigManager>.Instance.DailyConfig;
        DailyConfig aMissionConfig = missionConfigs.GetConfigById(a);
        DailyConfig bMissionConfig = missionConfigs.GetConfigById(b);

        return aMissionConfig.Order < bMissionConfig.Order ? -1 : (aMissionConfig.Order > bMissionConfig.Order ? 1 : 0);
    }

    /// <summary>
    /// Like FindDailyMissionInfo, but it also logs a debug warning when the id is missing, so
    /// lookups that are expected to succeed use this one.
    /// </summary>
    public DailyMissionInfo GetDailyMissionInfo(int missionId)
    {
        DailyMissionInfo missionInfo = null;
        if (_dailyMissionInfosDic.TryGetValue(missionId, out missionInfo))
        {
            return missionInfo;
        }

        if (Global.DEBUG)
        {
            UnityEngine.Debug.LogWarning("not exist daily mission: " + missionId);
        }
        return null;
    }

    public DailyMissionInfo FindDailyMissionInfo(int missionId)
    {
        DailyMissionInfo missionInfo = null;
        if (_dailyMissionInfosDic.TryGetValue(missionId, out missionInfo))
        {
            return missionInfo;
        }
        return null;
    }

    public static DailySetting GetDailySetting()
    {
        return Singleton<ConfigManager>.Instance.DailySetting.GetConfigById(1);
    }

    public bool IsDailyMissionOpen
    {
        get
        {
            return _isDailyMissionOpen;
        }
    }

    /// <summary>
    /// Returns the live list, which UpdateFinishedDailyMission clears and refills; callers that
    /// keep it will see later changes.
    /// </summary>
    public List<int> FinishedDailyMissions
    {
        get
        {
            return _finishedDailyMissions;
        }
    }

    public bool HasFinishedDailyMissions
    {
        get
        {
            return _finishedDailyMissions.Count > 0;
        }
    }

    public bool QuickCompleteStatus
    {
        get
        {
            return _quickCompleteStatus;
        }
    }

    /// <summary>
    /// Returns the live list; ResDailyMissionInfos replaces the instance, so a reference held from
    /// before then goes stale.
    /// </summary>
    public List<DailyMissionInfo> DailyMissionInfosList
    {
        get
        {
            return _dailyMissionInfosList;
        }
    }

    /// <summary>
    /// Ignores updates for ids that are not already known. The list is re-sorted before listeners
    /// run, so they see the new order.
    /// </summary>
    private void ResDailyMissionInfo(Message msg)
    {
        ResDailyMissionInfoMessage infoMessage = msg as ResDailyMissionInfoMessage;
        DailyMissionInfo missionInfo = GetDailyMissionInfo(infoMessage.MissionInfo.MissionId);
        if (missionInfo == null)
            return;

        missionInfo.Value = infoMessage.MissionInfo.Value;
        missionInfo.Status = infoMessage.MissionInfo.Status;
        _dailyMissionInfosList.Sort(SortMissionList);
        if (OnDaiyMissionChangeEvent != null)
        {
            OnDaiyMissionChangeEvent(missionInfo.MissionId, (CondtionRewardMissionStatus)missionInfo.Status);
        }
        UpdateFinishedDailyMission();
    }

    /// <summary>
    /// Takes the server's list as the full replacement state. Duplicate mission ids in it would
    /// make Dictionary.Add throw.
    /// </summary>
    private void ResDailyMissionInfos(Message msg)
    {
        ResDailyMissionInfosMessage infosMessage = msg as ResDailyMissionInfosMessage;
        _dailyMissionInfosList = infosMessage.GetMissionInfos();
        _dailyMissionInfosDic.Clear();
        for (int i = 0; i < _dailyMissionInfosList.Count; i++)
        {
            DailyMissionInfo missionInfo = _dailyMissionInfosList[i];
            _dailyMissionInfosDic.Add(missionInfo.MissionId, missionInfo);
        }
        // This must follow the dictionary rebuild, because month-card status lookups go through
        // the dictionary; sorting comes after it, since status is the sort key.
        InitMonthCardsState();
        _dailyMissionInfosList.Sort(SortMissionList);
        UpdateFinishedDailyMission();
    }

    private void ResDailyMissionReward(Message msg)
    {
        ResDailyMissionRewardMessage rewardMessage = msg as ResDailyMissionRewardMessage;
        // A nonzero Result means the claim failed, and the mission keeps its current status.
        if (rewardMessage.Result != 0)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning("reward daily mission failed: " + rewardMessage.Result);
            }
            return;
        }

        DailyMissionInfo missionInfo = GetDailyMissionInfo(rewardMessage.MissionId);
        if (missionInfo == null)
            return;
        // The reward list is taken from the config after the status changes, so the RewardList
        // that listeners read during the rewarded event already holds this mission's items.
        missionInfo.Status = (int)CondtionRewardMissionStatus.Rewarded;
        _dailyMissionInfosList.Sort(SortMissionList);
        UpdateRewardList(missionInfo.MissionId);
        if (OnDailyMissionRewardedEvent != null)
        {
            OnDailyMissionRewardedEvent(missionInfo.MissionId);
        }
        UpdateFinishedDailyMission();
    }

    /// <summary>
    /// Runs on a daily reset. Every mission that is not Completed returns to NotComplete with a
    /// value of 0, including Rewarded ones; Completed missions stay claimable.
    /// </summary>
    private void ResRefreshDailyMission(Message msg)
    {
        if (!_isDailyMissionOpen)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning("Reset DailyMission, DailyMission is not open");
            }
            return;
        }

        for (int i = 0; i < _dailyMissionInfosList.Count; i++)
        {
            DailyMissionInfo missionInfo = _dailyMissionInfosList[i];
            if (missionInfo.Status != (int)CondtionRewardMissionStatus.Completed)
            {
                missionInfo.Status = (int)CondtionRewardMissionStatus.NotComplete;
                missionInfo.Value = 0;
            }
        }
        // Month-card missions are then set purely by card ownership, which can move a Completed
        // card mission back to NotComplete if the card is no longer held.
        RefreshMonthCardState();
        _dailyMissionInfosList.Sort(SortMissionList);
        if (OnRefreshDailyMissionEvent != null)
        {
            OnRefreshDailyMissionEvent();
        }
        // The refresh event fires before the reset event, and both fire before the finished list
        // is rebuilt.
        if (OnResetDailyMissionEvent != null)
        {
            OnResetDailyMissionEvent();
        }

        UpdateFinishedDailyMission();
    }

    /// <summary>
    /// Adds only missions whose ids are not yet known; known missions keep their local state. A new
    /// mission tied to a month-card config gets its status from card ownership.
    /// </summary>
    private void ResActiveDailyMission(Message msg)
    {
        ResActiveDailyMissionMessage missionMsg = msg as ResActiveDailyMissionMessage;
        List<DailyMissionInfo> missionInfos = missionMsg.GetMissionInfos();
        MonthCardConfigs monthCardConfigs = Singleton<ConfigManager>.Instance.MonthCardConfig;
        for (int i = 0; i < missionInfos.Count; i++)
        {
            DailyMissionInfo missionInfo = missionInfos[i];
            if (!_dailyMissionInfosDic.ContainsKey(missionInfo.MissionId))
            {
                _dailyMissionInfosDic.Add(missionInfo.MissionId, missionInfo);
                _dailyMissionInfosList.Add(missionInfo);
                MonthCardConfig monthCardConfig = monthCardConfigs.GetConfigByMissionId(missionInfo.MissionId);
                if (monthCardConfig != null)
                {
                    InitMonthCardState(monthCardConfig);
                }
            }
        }
        _dailyMissionInfosList.Sort(SortMissionList);
        if (OnRefreshDailyMissionEvent != null)
        {
            OnRefreshDailyMissionEvent();
        }
        UpdateFinishedDailyMission();
    }

    /// <summary>
    /// Sends the claim only; local state changes when ResDailyMissionReward arrives with a zero
    /// Result.
    /// </summary>
    public void ReqDailyMissionReward(int id)
    {
        ReqDailyMissionRewardMessage rewardMsg = new ReqDailyMissionRewardMessage();
        rewardMsg.MissionId = id;
        Singleton<UnityNetWork>.Instance.SendMessage(rewardMsg, false);
    }

    /// <summary>
    /// When the mission has no config, the previous reward list is left as it was.
    /// </summary>
    private void UpdateRewardList(int missionId)
    {
        DailyConfig config = Singleton<ConfigManager>.Instance.DailyConfig.GetConfigById(missionId);
        if (config == null)
            return;
        _rewardList.Clear();
        _rewardList.AddRange(config.RewardItem);
    }

    public List<RewardItem> RewardList
    {
        get
        {
            return _rewardList;
        }
    }

    private void InitMonthCardsState()
    {
        List<MonthCardConfig> monthCardConfigs = Singleton<ConfigManager>.Instance.MonthCardConfig.ConfigList;
        for (int i = 0; i < monthCardConfigs.Count; i++)
        {
            MonthCardConfig monthCardConfig = monthCardConfigs[i];
            InitMonthCardState(monthCardConfig);
        }
    }

    /// <summary>
    /// Rewarded missions are left alone, so a card mission already claimed today is not offered
    /// again. Others are reset to NotComplete and then set to Completed if the card type taken from
    /// MonthlyCardTaskID is owned.
    /// </summary>
    private void InitMonthCardState(MonthCardConfig monthCardConfig)
    {
        DailyMissionInfo missionInfo = GetDailyMissionInfo(monthCardConfig.MissionID);
        if (missionInfo == null || missionInfo.Status == (int)CondtionRewardMissionStatus.Rewarded)
        {
            return;
        }
        missionInfo.Status = (int)CondtionRewardMissionStatus.NotComplete;
        MonthCard.MonthCardType cardType = (MonthCard.MonthCardType)monthCardConfig.MonthlyCardTaskID;
        bool hasMonthCard = Singleton<GameManager>.Instance.MonthCardMgr.HasMonthCard(cardType);
        if (hasMonthCard)
        {
            missionInfo.Status = (int)CondtionRewardMissionStatus.Completed;
        }
    }

    /// <summary>
    /// Unlike InitMonthCardState, this overwrites Rewarded missions too, and it stays silent when a
    /// mission is missing.
    /// </summary>
    private void RefreshMonthCardState()
    {
        List<MonthCardConfig> monthCardConfigs = Singleton<ConfigManager>.Instance.MonthCardConfig.ConfigList;
        for (int i = 0; i < monthCardConfigs.Count; i++)
        {
            MonthCardConfig monthCardConfig = monthCardConfigs[i];
            MonthCardMgr monthCardMan = Singleton<GameManager>.Instance.MonthCardMgr;
            DailyMissionInfo missionInfo = FindDailyMissionInfo(monthCardConfig.MissionID);
            if (missionInfo == null)
            {
                continue;
            }
            if (monthCardMan.HasMonthCard((MonthCard.MonthCardType)monthCardConfig.MonthlyCardTaskID))
            {
                missionInfo.Status = (int)CondtionRewardMissionStatus.Completed;
            }
            else
            {
                missionInfo.Status = (int)CondtionRewardMissionStatus.NotComplete;
            }
        }
    }

    /// <summary>
    /// Acts only when a validity-based card has run out (Validity at or below 0), setting its
    /// mission back to NotComplete whatever its prior status. The list is not re-sorted here.
    /// </summary>
    private void OnMonthCardValidityChanged(int commodityId, MonthCardMgr.ValidityChangedType type, int validity)
    {
        MonthCard monthCard = Singleton<GameManager>.Instance.MonthCardMgr.GetMonthCard(commodityId);
        if (monthCard.IsValidityCard && monthCard.Validity <= 0)
        {
            // The card's Type value is used as the config id to find the linked mission.
            int missionId = Singleton<ConfigManager>.Instance.MonthCardConfig.GetConfigById((int)monthCard.Type).MissionID;
            DailyMissionInfo missionInfo = FindDailyMissionInfo(missionId);
            if (missionInfo != null)
            {
                missionInfo.Status = (int)CondtionRewardMissionStatus.NotComplete;
                UpdateFinishedDailyMission();
            }
        }
    }

    /// <summary>
    /// Marks the card's mission as claimable unless it has already been rewarded; as with expiry,
    /// the list is not re-sorted here.
    /// </summary>
    private void OnPurchasedMonthCard(int commodityId, bool isExpiry)
    {
        MonthCard monthCard = Singleton<GameManager>.Instance.MonthCardMgr.GetMonthCard(commodityId);
        MonthCardConfig config = Singleton<ConfigManager>.Instance.MonthCardConfig.GetConfigById((int)monthCard.Type);
        DailyMissionInfo missionInfo = FindDailyMissionInfo(config.MissionID);
        if (missionInfo != null && missionInfo.Status != (int)CondtionRewardMissionStatus.Rewarded)
        {
            missionInfo.Status = (int)CondtionRewardMissionStatus.Completed;
            UpdateFinishedDailyMission();
        }
    }

    /// <summary>
    /// Pairs a mission id with a month-card type; instances are built only in Init.
    /// </summary>
    public struct CardInfo
    {
        public int missionId;
        public MonthCard.MonthCardType cardType;
    }
}
