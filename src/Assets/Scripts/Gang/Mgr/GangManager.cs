/*
 * Central store for the player's gang: the full gang detail, support characters, daily worship
 * state, and the sub-managers for joining, applicants, logs and lucky bags. Init subscribes to
 * every gang server message; each handler either updates local state and raises events or forwards
 * the payload to the matching sub-manager. OnResGangDetail swaps in the new detail, then compares
 * old and new to raise quit, setting, attribute, privilege, member and self-job events. Commands
 * check what they can locally and send a request; OnResGangOperationResult dispatches the results
 * by operation. OnLogout resets all of it, including the sub-managers.
 */
using System.Collections.Generic;

/// <summary>
/// 帮派系统：玩家所在帮派的详情(成员、职位、名字、活跃度)、自己今天的膜拜、帮派日志，登出时清空。
/// 帮派的每次改变由服务器把整个帮派详情(ResGangDetailMessage)发给在线的成员，这里比较新旧详情发出各个改变事件；
/// 操作的结果在 ResGangOperationResultMessage(GangOperation, GangOperationResult)。
/// </summary>
public class GangManager : GameSystem
{
    private GangDetailInfo _gangDetail = new GangDetailInfo();
    private GangJoinMgr _gangJoinMgr = new GangJoinMgr();
    private GangApplyerMgr _gangApplyerMgr = new GangApplyerMgr();
    private GangLogMgr _gangLogMgr = new GangLogMgr();
    private GangBagMgr _gangBagMgr = new GangBagMgr();
    private List<GangSupportCharacterInfo> _supportCharacterList = new List<GangSupportCharacterInfo>(); // 帮派成员设置为支援的角色
    private List<long> _usedSupportPlayerList = new List<long>(); // 已用过其支援角色的成员
    private GangSelfActivityInfo _selfActivityInfo = new GangSelfActivityInfo();
    private List<long> _newestCharacterInfoPlayers = new List<long>(); // 角色信息是最新的成员
    /// <summary>
    /// Set by OnResGangDetail when the notice text changes within the same gang; cleared only
    /// through the setter or at logout.
    /// </summary>
    private bool _hasNewNotice;
    private float _supportTime; // 自己支援的时长(秒)
    private float _totalSupportIncome; // 自己这次支援的收益
    /// <summary>
    /// Created in OnStart and cancelled in OnLogout. SupportTick adds one second to _supportTime
    /// while supporting, and each support list message overwrites it with the server value.
    /// </summary>
    private TimerEvent _supportTimer;

    public GangDetailInfo GangDetail { get { return _gangDetail; } }
    public GangJoinMgr GangJoinMgr { get { return _gangJoinMgr; } }
    public GangApplyerMgr GangApplyerMgr { get { return _gangApplyerMgr; } }
    public GangLogMgr GangLogMgr { get { return _gangLogMgr; } }
    public GangBagMgr GangBagMgr { get { return _gangBagMgr; } }

    public event Callback<long> OnQuitGangEvent;     // 退出帮派(帮派 id)
    public event Callback OnSupportCharacterInfoChangedEvent;    // 支援角色列表整体改变
    public event Callback<SupportCharacterChangeType, long> OnSingleSupportCharacterChangedEvent;  // 一个成员的支援角色改变(成员 id)
    public event Callback OnSelfInfoChangedEvent;    // 自己在帮派中的信息改变
    public event Callback OnGangDetailChangeEvent;   // 帮派详情改变(加入、退出、成员、名字...)
    public event Callback<GangOperationResult, long> OnQuitGangResultEvent; // 退出帮派的结果(结果, 帮派 id)
    public event Callback<GangOperationResult> OnKickPlayerResultEvent;     // 踢出成员的结果
    public event Callback<GangOperationResult> OnWorshipResultEvent;        // 膜拜的结果
    public event Callback<GangOperationResult> OnSetJobResultEvent;         // 任命职位的结果
    public event Callback<GangOperationResult> OnOpenActivityResultEvent;   // 开启帮派活动的结果
    public event Callback<ChangeGangNameResult> OnGangNameChangeEvent;      // 改名的结果
    public event Callback OnGetGangWorshipRewardEvent;                      // 领取了被膜拜的奖励
    public event Callback OnSelfJobChangedEvent;                            // 自己的职位改变
    public event Callback<long, GangMenberChangeType> OnGangMemberInfoChangeEvent; // 成员加入或离开(成员 id)
    public event Callback<GangMemberInfo> OnSingleGangMemberInfoChangeEvent;      // 一个成员的信息改变
    public event Callback<long> OnGangMemberCharactersInfoChangedEvent;           // 一个成员的角色信息到达(成员 id)
    public event Callback OnGangSettingChangeEvent;      // 帮旗、公告改变
    public event Callback OnGangActivePointsChangeEvent; // 帮派活跃度改变
    public event Callback<GangAttribute> OnGangAttributeChangeEvent; // 帮派经验、建设点、等级改变
    public event Callback OnMaxGangActiveChangeEvent;       // 帮派等级特权：最大活跃度改变
    public event Callback OnMaxGangMemberActiveChangeEvent; // 帮派等级特权：成员最大活跃度改变
    public event Callback OnMaxGangMemberNumChangeEvent;    // 帮派等级特权：最大成员数改变
    public event Callback<GangOperationResult> OnStartSupportResultEvent; // 设置支援角色的结果
    public event Callback<GangOperationResult> OnStopSupportResultEvent;  // 结束支援的结果
    public event Callback OnSelfSupportTimeTickEvent;                     // 自己支援中，每秒

    /// <summary>帮派成员设置为支援的角色(服务器的 ResGangSupportListMessage)</summary>
    public List<GangSupportCharacterInfo> SupportCharacterList { get { return _supportCharacterList; } }

    /// <summary>自己今天膜拜过的成员、被膜拜未领的奖励</summary>
    public GangSelfActivityInfo SelfActivityInfo { get { return _selfActivityInfo; } }

    /// <summary>今天膜拜过的成员</summary>
    public List<long> CurWorshipedList { get { return _selfActivityInfo.GetWorshipPlayers(); } }

    /// <summary>
    /// True while any be-worshiped count is waiting to be claimed.
    /// </summary>
    public bool HasBeWorshipedReward { get { return _selfActivityInfo.BeWorshipedTimes > 0; } }

    /// <summary>帮派公告改变后还没看过</summary>
    public bool HasNewNotice
    {
        get { return _hasNewNotice; }
        set { _hasNewNotice = value; }
    }

    /// <summary>自己在帮派中的信息，没有帮派时为 null</summary>
    public GangMemberInfo SelfMemberInfo
    {
        // Looks up the main player's id in the current member list, so the result follows each new
        // detail.
        get { return GetGangMemberInfoByPlayerID(Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId); }
    }

    /// <summary>自己有角色在支援中</summary>
    public bool IsSupporting
    {
        // The player counts as supporting when the support list holds an entry with the player's
        // own id.
        get { return HasGang && GetGangSupportCharacterInfo(Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId) != null; }
    }

    /// <summary>支援还在冷却中(支援不满帮派配置的 SupportCd 秒)，不能结束</summary>
    public bool IsSupportInCD
    {
        // With SupportCd 3600 and 1200 seconds supported, this is true and StopSupport refuses;
        // from 3600 seconds on it is false.
        get { return IsSupporting && _supportTime < Singleton<ConfigManager>.Instance.GangSetting.SupportCd; }
    }

    /// <summary>自己支援的时长(秒)</summary>
    public float SupportTime { get { return _supportTime; } }

    /// <summary>自己这次支援的收益，结束支援时领取</summary>
    public float TotalSupportIncome { get { return _totalSupportIncome; } }

    /// <summary>
    /// These read the privilege for the gang's current level on every call, so they follow level
    /// changes without caching.
    /// </summary>
    public int MaxGangActive { get { return GetGangLevelPrivilege(PrivilegeID.MaxGangActive); } }
    public int MaxGangMemberActive { get { return GetGangLevelPrivilege(PrivilegeID.MaxGangMemberActive); } }
    public int MaxGangMemberNum { get { return GetGangLevelPrivilege(PrivilegeID.MaxGangMemberNum); } }

    public override void Init()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResGangDetailMessage += OnResGangDetail;
        protocol.OnResGangOperationResultMessage += OnResGangOperationResult;
        protocol.OnResGangJoinableListMessage += OnResGangJoinableList;
        protocol.OnResGangSearchMessage += OnResGangSearch;
        protocol.OnResGangApplyerListMessage += OnResGangApplyerList;
        protocol.OnResGangChangeNameMessage += OnResGangChangeName;
        protocol.OnResGangSelfActivityMessage += OnResGangSelfActivity;
        protocol.OnResGangWorshipRewardMessage += OnResGangWorshipReward;
        protocol.OnResGangLogMessage += OnResGangLog;
        protocol.OnResGangMemberCharactersMessage += OnResGangMemberCharacters;
        protocol.OnResGangBagListMessage += OnResGangBagList;
        protocol.OnResGangBagGetInfoMessage += OnResGangBagGetInfo;
        protocol.OnResGangSupportListMessage += OnResGangSupportList;
        // Player level changes drive the gang unlock check through OnPlayerAttributeChanged.
        Singleton<GameManager>.Instance.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
    }

    public override void Destroy()
    {
        // Each singleton is checked first, so unsubscribing is skipped when an instance is null.
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            Protocol protocol = net.Protocol;
            protocol.OnResGangDetailMessage -= OnResGangDetail;
            protocol.OnResGangOperationResultMessage -= OnResGangOperationResult;
            protocol.OnResGangJoinableListMessage -= OnResGangJoinableList;
            protocol.OnResGangSearchMessage -= OnResGangSearch;
            protocol.OnResGangApplyerListMessage -= OnResGangApplyerList;
            protocol.OnResGangChangeNameMessage -= OnResGangChangeName;
            protocol.OnResGangSelfActivityMessage -= OnResGangSelfActivity;
            protocol.OnResGangWorshipRewardMessage -= OnResGangWorshipReward;
            protocol.OnResGangLogMessage -= OnResGangLog;
            protocol.OnResGangMemberCharactersMessage -= OnResGangMemberCharacters;
            protocol.OnResGangBagListMessage -= OnResGangBagList;
            protocol.OnResGangBagGetInfoMessage -= OnResGangBagGetInfo;
            protocol.OnResGangSupportListMessage -= OnResGangSupportList;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
    }

    /// <summary>开始游戏时向服务器要自己帮派的详情；玩家等级够了(帮派配置 NeedPlayerLevel)帮派系统解锁</summary>
    public override void OnStart(bool isInit)
    {
        // The detail request and unlock check run only on the first start. The support timer is
        // created on any start when it is missing, such as after logout cancelled it.
        if (isInit)
        {
            Singleton<UnityNetWork>.Instance.SendMessage(new ReqGangDetailMessage(), false);
            UpdateUnlockState();
        }
        if (_supportTimer == null)
        {
            _supportTimer = Singleton<TimerEventMgr>.Instance.Add(1f, SupportTick, 0, TimeType.Unscaled);
        }
    }

    private void SupportTick()
    {
        // Time accumulates only while the player has a character in the support list.
        if (!IsSupporting)
        {
            return;
        }
        _supportTime += 1f;
        if (OnSelfSupportTimeTickEvent != null)
        {
            OnSelfSupportTimeTickEvent();
        }
    }

    /// <summary>把自己的角色设为帮派支援，服务器的结果在 OnStartSupportResultEvent</summary>
    public SupportOperationResult StartSupport(int characterId)
    {
        // Only one support at a time, and only with an unlocked character.
        if (IsSupporting)
        {
            return SupportOperationResult.Supporting;
        }
        if (!Singleton<GameManager>.Instance.MainPlayer.IsCharacterUnlocked(characterId))
        {
            return SupportOperationResult.CannotUseButAllUsedGlobal;
        }
        ReqGangStartSupportMessage req = new ReqGangStartSupportMessage();
        req.CharacterId = characterId;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
        return SupportOperationResult.Success;
    }

    /// <summary>结束支援(冷却过后)，领取收益，服务器的结果在 OnStopSupportResultEvent</summary>
    public SupportOperationResult StopSupport()
    {
        if (!IsSupporting)
        {
            return SupportOperationResult.NotSupporting;
        }
        // Both checks use the local counter, so stopping is refused until _supportTime reaches
        // GangSetting.SupportCd.
        if (IsSupportInCD)
        {
            return SupportOperationResult.InSupportCD;
        }
        Singleton<UnityNetWork>.Instance.SendMessage(new ReqGangStopSupportMessage(), false);
        return SupportOperationResult.Success;
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        if (type == PlayerAttributeType.PlayerLevel)
        {
            UpdateUnlockState();
        }
    }

    private void UpdateUnlockState()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // This only ever unlocks; falling below NeedPlayerLevel never locks the system again.
        if (gameMgr.MainPlayer.PlayerInfo.PlayerLevel >= Singleton<ConfigManager>.Instance.GangSetting.NeedPlayerLevel)
        {
            gameMgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Gang, true);
        }
    }

    /// <summary>
    /// A null Info or a GangId of 0 or less counts as having no gang.
    /// </summary>
    public bool HasGang { get { return _gangDetail.Info != null && _gangDetail.Info.GangId > 0; } }

    /// <summary>自己是否是帮主(职位 1)</summary>
    public bool SelfIsCaptain()
    {
        if (!HasGang)
        {
            return false;
        }

        long selfId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        List<GangMemberInfo> members = _gangDetail.GetMembers();
        for (int i = 0; i < members.Count; i++)
        {
            if (members[i].PlayerId == selfId)
            {
                // Job 1 is the captain, and smaller job numbers rank higher; CanDealApplyer and
                // WorshipGangMember compare jobs the same way.
                return members[i].Job == 1;
            }
        }
        return false;
    }

    public GangMemberInfo GetGangMemberInfoByPlayerID(long playerId)
    {
        List<GangMemberInfo> members = _gangDetail.GetMembers();
        for (int i = 0; i < members.Count; i++)
        {
            if (members[i].PlayerId == playerId)
            {
                return members[i];
            }
        }
        return null;
    }

    public GangSupportCharacterInfo GetGangSupportCharacterInfo(long playerId)
    {
        for (int i = 0; i < _supportCharacterList.Count; i++)
        {
            if (_supportCharacterList[i].PlayerId == playerId)
            {
                return _supportCharacterList[i];
            }
        }
        return null;
    }

    /// <summary>是否已用过该成员的支援角色</summary>
    public bool IsUsedSupportPlayer(long playerId)
    {
        return _usedSupportPlayerList.Contains(playerId);
    }

    public bool IsGangMemberExist(long playerId)
    {
        return GetGangMemberInfoByPlayerID(playerId) != null;
    }

    /// <summary>自己的职位可以处理入帮申请(职位不低于帮派配置的 DealApplyer)</summary>
    public bool CanDealApplyer()
    {
        GangMemberInfo self = SelfMemberInfo;
        // Smaller job numbers rank higher: with DealApplyer 2, jobs 1 and 2 may handle
        // applications and job 3 may not.
        return self != null && self.Job <= Singleton<ConfigManager>.Instance.GangSetting.DealApplyer;
    }

    /// <summary>帮派当前等级的特权值(帮派等级表)</summary>
    private int GetGangLevelPrivilege(PrivilegeID id)
    {
        return Singleton<GameManager>.Instance.GangLevelMgr.GetPrivilegeValue(_gangDetail.Level, id);
    }

    /// <summary>改帮派名(帮主，用掉一个改名道具)，本地检查通过后发给服务器，服务器的结果在 OnGangNameChangeEvent</summary>
    public ChangeGangNameResult ChangeGangName(string newName)
    {
        if (string.IsNullOrEmpty(newName))
        {
            return ChangeGangNameResult.NameTooShort;
        }
        // Checked before the captain test, so a non-captain entering the current name gets
        // EqualCurGangName.
        if (newName == _gangDetail.Info.Name)
        {
            return ChangeGangNameResult.EqualCurGangName;
        }
        if (!SelfIsCaptain())
        {
            return ChangeGangNameResult.NoLimit;
        }
        // Requires at least one GangSetting.GangNameChangeItemID item to be held.
        if (ItemUtil.GetItemCount(Singleton<ConfigManager>.Instance.GangSetting.GangNameChangeItemID) <= 0)
        {
            return ChangeGangNameResult.NoChangeItem;
        }
        ReqGangChangeNameMessage req = new ReqGangChangeNameMessage();
        req.Name = newName;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
        return ChangeGangNameResult.Success;
    }

    /// <summary>任命成员的职位(帮主)，结果在 OnSetJobResultEvent</summary>
    public void SetMemberJob(long playerId, int job)
    {
        ReqGangSetJobMessage req = new ReqGangSetJobMessage();
        req.PlayerId = playerId;
        req.Job = job;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
    }

    /// <summary>踢出成员，结果在 OnKickPlayerResultEvent</summary>
    public void KickOutMember(long playerId)
    {
        ReqGangKickMessage req = new ReqGangKickMessage();
        req.PlayerId = playerId;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
    }

    /// <summary>退出帮派，结果在 OnQuitGangResultEvent</summary>
    public void ExitGang()
    {
        Singleton<UnityNetWork>.Instance.SendMessage(new ReqGangQuitMessage(), false);
    }

    /// <summary>膜拜成员：今天的次数(帮派配置 Worshiptime)内，只膜拜职位比自己高的(帮主可膜拜帮主)，每人一次</summary>
    public WorshipOpertaionResult WorshipGangMember(long playerId)
    {
        GangMemberInfo member = GetGangMemberInfoByPlayerID(playerId);
        GangMemberInfo self = SelfMemberInfo;
        if (member == null || self == null)
        {
            return WorshipOpertaionResult.MemberNotInGang;
        }
        List<long> worshiped = _selfActivityInfo.GetWorshipPlayers();
        // The daily limit is checked first: once as many members as Worshiptime have been
        // worshiped, every further call returns NoWorshipTime.
        if (worshiped.Count >= Singleton<ConfigManager>.Instance.GangSetting.Worshiptime)
        {
            return WorshipOpertaionResult.NoWorshipTime;
        }
        if (worshiped.Contains(playerId))
        {
            return WorshipOpertaionResult.AlreadyWorshiped;
        }
        // Allowed only for members with a smaller job number: a player with job 3 may worship job
        // 2 but not job 3 or 4. Two captains (both job 1) are the one exception.
        if (member.Job >= self.Job && !(member.Job == 1 && self.Job == 1))
        {
            return WorshipOpertaionResult.JobHigherThanPlayer;
        }
        ReqGangWorshipMessage req = new ReqGangWorshipMessage();
        req.PlayerId = playerId;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
        return WorshipOpertaionResult.Success;
    }

    /// <summary>领取被膜拜的奖励</summary>
    public void GetBeWorshipedReward()
    {
        Singleton<UnityNetWork>.Instance.SendMessage(new ReqGangWorshipRewardMessage(), false);
    }

    /// <summary>向服务器要成员的角色信息(已是最新时不要)，到达时发出 OnGangMemberCharactersInfoChangedEvent</summary>
    public void GetGangMemberDetailInfo(long playerId)
    {
        // Skips the request when the member's characters already arrived after the latest gang
        // detail.
        if (IsNewestGangMemberCharacterInfos(playerId))
        {
            return;
        }
        ReqGangMemberDetailMessage req = new ReqGangMemberDetailMessage();
        req.PlayerId = playerId;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
    }

    /// <summary>成员的角色信息在上次帮派详情之后已到达</summary>
    public bool IsNewestGangMemberCharacterInfos(long playerId)
    {
        return _newestCharacterInfoPlayers.Contains(playerId);
    }

    private void OnResGangDetail(Message message)
    {
        GangDetailInfo oldDetail = _gangDetail;
        // A message without a detail becomes an empty detail, which HasGang treats as no gang, so
        // it takes the quit path below.
        GangDetailInfo newDetail = ((ResGangDetailMessage)message).GangDetail ?? new GangDetailInfo();
        // HasGang and SelfMemberInfo read _gangDetail, so their old values must be captured before
        // the swap.
        bool hadGang = HasGang;
        GangMemberInfo oldSelf = SelfMemberInfo;
        _gangDetail = newDetail;
        // Every new detail invalidates cached member character info, so the next
        // GetGangMemberDetailInfo asks the server again.
        _newestCharacterInfoPlayers.Clear();

        // Losing the gang or moving to a different one resets daily worship state and the log,
        // then reports the old gang id.
        if (hadGang && (!HasGang || oldDetail.Info.GangId != newDetail.Info.GangId))
        {
            _selfActivityInfo = new GangSelfActivityInfo();
            _gangLogMgr.OnLogout();
            if (OnQuitGangEvent != null)
            {
                OnQuitGangEvent(oldDetail.Info.GangId);
            }
        }

        if (OnGangDetailChangeEvent != null)
        {
            OnGangDetailChangeEvent();
        }

        // The finer events below compare two states of the same gang; joining, leaving or
        // switching gangs raises only the events above.
        if (!hadGang || !HasGang || oldDetail.Info.GangId != newDetail.Info.GangId)
        {
            return;
        }

        GangInfo oldInfo = oldDetail.Info;
        GangInfo newInfo = newDetail.Info;
        // A notice change marks the notice as unread; together with a flag change, it also raises
        // the settings event.
        if (oldInfo.Notice != newInfo.Notice)
        {
            _hasNewNotice = true;
        }
        if ((oldInfo.Notice != newInfo.Notice || oldInfo.Flag != newInfo.Flag) && OnGangSettingChangeEvent != null)
        {
            OnGangSettingChangeEvent();
        }
        if (oldInfo.Active != newInfo.Active && OnGangActivePointsChangeEvent != null)
        {
            OnGangActivePointsChangeEvent();
        }
        if (oldDetail.GangExp != newDetail.GangExp && OnGangAttributeChangeEvent != null)
        {
            OnGangAttributeChangeEvent(GangAttribute.GangExp);
        }
        if (oldDetail.GangBuildPoint != newDetail.GangBuildPoint && OnGangAttributeChangeEvent != null)
        {
            OnGangAttributeChangeEvent(GangAttribute.GangBuildPoint);
        }
        // The three max-value events follow the level because those values come from level
        // privileges.
        if (oldDetail.Level != newDetail.Level)
        {
            if (OnGangAttributeChangeEvent != null)
            {
                OnGangAttributeChangeEvent(GangAttribute.Level);
            }
            if (OnMaxGangActiveChangeEvent != null)
            {
                OnMaxGangActiveChangeEvent();
            }
            if (OnMaxGangMemberActiveChangeEvent != null)
            {
                OnMaxGangMemberActiveChangeEvent();
            }
            if (OnMaxGangMemberNumChangeEvent != null)
            {
                OnMaxGangMemberNumChangeEvent();
            }
        }

        // 成员的加入、离开、改变
        List<GangMemberInfo> oldMembers = oldDetail.GetMembers();
        List<GangMemberInfo> newMembers = newDetail.GetMembers();
        // Removals are reported before additions and changes. Every member present in both lists
        // raises OnSingleGangMemberInfoChangeEvent, whether or not its data differs.
        for (int i = 0; i < oldMembers.Count; i++)
        {
            if (FindMember(newMembers, oldMembers[i].PlayerId) == null && OnGangMemberInfoChangeEvent != null)
            {
                OnGangMemberInfoChangeEvent(oldMembers[i].PlayerId, GangMenberChangeType.Remove);
            }
        }
        for (int i = 0; i < newMembers.Count; i++)
        {
            GangMemberInfo oldMember = FindMember(oldMembers, newMembers[i].PlayerId);
            if (oldMember == null)
            {
                if (OnGangMemberInfoChangeEvent != null)
                {
                    OnGangMemberInfoChangeEvent(newMembers[i].PlayerId, GangMenberChangeType.Add);
                }
            }
            else if (OnSingleGangMemberInfoChangeEvent != null)
            {
                OnSingleGangMemberInfoChangeEvent(newMembers[i]);
            }
        }

        GangMemberInfo newSelf = SelfMemberInfo;
        // Self job events need the player in both the old and new member lists; joining or leaving
        // raises neither.
        if (oldSelf != null && newSelf != null && oldSelf.Job != newSelf.Job)
        {
            if (OnSelfJobChangedEvent != null)
            {
                OnSelfJobChangedEvent();
            }
            if (OnSelfInfoChangedEvent != null)
            {
                OnSelfInfoChangedEvent();
            }
        }
    }

    private static GangMemberInfo FindMember(List<GangMemberInfo> members, long playerId)
    {
        for (int i = 0; i < members.Count; i++)
        {
            if (members[i].PlayerId == playerId)
            {
                return members[i];
            }
        }
        return null;
    }

    private void OnResGangOperationResult(Message message)
    {
        ResGangOperationResultMessage msg = (ResGangOperationResultMessage)message;
        GangOperationResult result = (GangOperationResult)msg.Result;
        // Operations not listed here are ignored; the three apply-handling operations share one
        // result event.
        switch ((GangOperation)msg.Operation)
        {
            case GangOperation.ApplyJoin:
                _gangJoinMgr.OnApplyJoinResult(result, msg.GangId);
                break;
            case GangOperation.CreateGang:
                _gangJoinMgr.OnCreateGangResult(result);
                break;
            case GangOperation.VerifyGangName:
                _gangJoinMgr.OnCheckGangNameResult(result);
                break;
            case GangOperation.AgreeApply:
            case GangOperation.RefuseApply:
            case GangOperation.DealApplyList:
                _gangApplyerMgr.OnDealApplyResult(result, msg.GangId);
                break;
            case GangOperation.ExistGang:
                if (OnQuitGangResultEvent != null)
                {
                    OnQuitGangResultEvent(result, msg.GangId);
                }
                break;
            case GangOperation.RemoveMember:
                if (OnKickPlayerResultEvent != null)
                {
                    OnKickPlayerResultEvent(result);
                }
                break;
            case GangOperation.Worship:
                if (OnWorshipResultEvent != null)
                {
                    OnWorshipResultEvent(result);
                }
                break;
            case GangOperation.CaptainSetting:
                if (OnSetJobResultEvent != null)
                {
                    OnSetJobResultEvent(result);
                }
                break;
            case GangOperation.StartSupport:
                if (OnStartSupportResultEvent != null)
                {
                    OnStartSupportResultEvent(result);
                }
                break;
            case GangOperation.FinishSupport:
                if (OnStopSupportResultEvent != null)
                {
                    OnStopSupportResultEvent(result);
                }
                break;
            case GangOperation.OpenActivity:
                if (OnOpenActivityResultEvent != null)
                {
                    OnOpenActivityResultEvent(result);
                }
                break;
        }
    }

    private void OnResGangJoinableList(Message message)
    {
        _gangJoinMgr.OnJoinableGangList(((ResGangJoinableListMessage)message).GetGangInfo());
    }

    private void OnResGangSearch(Message message)
    {
        _gangJoinMgr.OnSearchResult(((ResGangSearchMessage)message).GangInfo);
    }

    private void OnResGangApplyerList(Message message)
    {
        _gangApplyerMgr.OnApplyerList(((ResGangApplyerListMessage)message).GetApplyerInfo());
    }

    private void OnResGangChangeName(Message message)
    {
        if (OnGangNameChangeEvent != null)
        {
            OnGangNameChangeEvent((ChangeGangNameResult)((ResGangChangeNameMessage)message).Result);
        }
    }

    private void OnResGangSelfActivity(Message message)
    {
        _selfActivityInfo = ((ResGangSelfActivityMessage)message).SelfActivityInfo;
        if (OnSelfInfoChangedEvent != null)
        {
            OnSelfInfoChangedEvent();
        }
    }

    private void OnResGangWorshipReward(Message message)
    {
        if (OnGetGangWorshipRewardEvent != null)
        {
            OnGetGangWorshipRewardEvent();
        }
    }

    private void OnResGangLog(Message message)
    {
        _gangLogMgr.OnGangLogList(((ResGangLogMessage)message).GetGangEventInfo());
    }

    private void OnResGangMemberCharacters(Message message)
    {
        ResGangMemberCharactersMessage msg = (ResGangMemberCharactersMessage)message;
        GangMemberInfo member = GetGangMemberInfoByPlayerID(msg.PlayerId);
        // Replies for players no longer in the member list are dropped.
        if (member == null)
        {
            return;
        }
        member.SetCharacters(msg.GetCharacters());
        // Recorded once per player so GetGangMemberDetailInfo skips that player until the next
        // detail clears the list.
        if (!_newestCharacterInfoPlayers.Contains(msg.PlayerId))
        {
            _newestCharacterInfoPlayers.Add(msg.PlayerId);
        }
        if (OnGangMemberCharactersInfoChangedEvent != null)
        {
            OnGangMemberCharactersInfoChangedEvent(msg.PlayerId);
        }
    }

    private void OnResGangBagList(Message message)
    {
        _gangBagMgr.OnGangBagList((ResGangBagListMessage)message);
    }

    private void OnResGangBagGetInfo(Message message)
    {
        _gangBagMgr.OnGangBagGetInfo(((ResGangBagGetInfoMessage)message).GetInfo);
    }

    private void OnResGangSupportList(Message message)
    {
        ResGangSupportListMessage msg = (ResGangSupportListMessage)message;
        _supportCharacterList = msg.GetSupports();
        // Overwrites the locally ticked time with the server's value.
        _supportTime = msg.SelfSupportTime;
        _totalSupportIncome = msg.SelfIncome;
        if (OnSupportCharacterInfoChangedEvent != null)
        {
            OnSupportCharacterInfoChangedEvent();
        }
    }

    public override void OnLogout()
    {
        // The id is read before the reset because HasGang reads _gangDetail.
        long gangId = HasGang ? _gangDetail.Info.GangId : 0;
        _gangDetail = new GangDetailInfo();
        // 登出时离开帮派，与服务器的帮派详情不再有帮派时一样：先通知退出(帮派界面回到加入界面)，再通知详情变化
        if (gangId > 0 && OnQuitGangEvent != null)
        {
            OnQuitGangEvent(gangId);
        }
        if (OnGangDetailChangeEvent != null)
        {
            OnGangDetailChangeEvent();
        }
        // Support state and its timer are cleared after the events, so listeners of those events
        // still see the old support list.
        _supportCharacterList.Clear();
        _usedSupportPlayerList.Clear();
        _supportTime = 0f;
        _totalSupportIncome = 0f;
        if (_supportTimer != null)
        {
            _supportTimer.Cancel();
            _supportTimer = null;
        }
        _selfActivityInfo = new GangSelfActivityInfo();
        _newestCharacterInfoPlayers.Clear();
        _hasNewNotice = false;
        // Each sub-manager drops its own cached state last.
        _gangJoinMgr.OnLogout();
        _gangApplyerMgr.OnLogout();
        _gangLogMgr.OnLogout();
        _gangBagMgr.OnLogout();
    }
}
