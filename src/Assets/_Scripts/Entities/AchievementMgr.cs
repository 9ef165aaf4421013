/*
 * Keeps the player's achievements as sent by the server and works out what the achievement view
 * shows. A full-list message rebuilds the list and the id lookup, a single message updates or adds
 * one entry, and a successful reward reply sets status 2. Each then recomputes the visible list
 * through CanShowAchievement and raises the change events. Entries are hidden while the
 * achievement they need is present and not rewarded, and rewarded grouped entries drop out once
 * the id from GetAchcievementIDNeedTheID is rewarded or absent. Single updates that arrive before
 * the first full list after an initial login are ignored.
 */
using System;
using System.Collections.Generic;

public class AchievementMgr : GameSystem
{

    /// <summary>
    /// Raised per achievement: NewFinish when its status becomes 1, NewValue when only its value
    /// changes, NewReward after a successful reward.
    /// </summary>
    public event Callback<int, AchievementChange> OnAchieventmentChange;

    /// <summary>
    /// Raised whenever the claimable id list may have changed.
    /// </summary>
    public event Callback OnActiveAchievementChange;

    /// <summary>
    /// Reset on initial login and set by the full list. While false, single updates are dropped.
    /// </summary>
    private bool _isInitialized;

    /// <summary>
    /// Shares the same AchievementInfo objects as _achievementList, so in-place updates show in
    /// both. For duplicate server ids only the first is kept here.
    /// </summary>
    private Dictionary<int, AchievementInfo> _achievementdDic = new Dictionary<int, AchievementInfo>();

    private List<AchievementInfo> _achievementList = new List<AchievementInfo>();



    /// <summary>
    /// Visible subset of _achievementList, sorted by SortAchievement.
    /// </summary>
    private List<AchievementInfo> _curShowAchievementList = new List<AchievementInfo>();

    private List<AchievementInfo> _newShowAchievementsList = new List<AchievementInfo>();

    /// <summary>
    /// Ids of visible entries with Finished status.
    /// </summary>
    private List<int> _canFinishedAchievements = new List<int>();

    /// <summary>
    /// Subscribes to the three achievement messages at construction; Destroy removes these
    /// handlers.
    /// </summary>
    public AchievementMgr() 
        : base()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResAchievementInfosMessage += ResAchievementInfos;
        protocol.OnResAchievementInfoMessage += ResAchievementInfoMsg;
        protocol.OnResAchievementRewardMessage += ResAchievementRewardMsg;
    }

    /// <summary>
    /// Skips unsubscribing when the network singleton is gone.
    /// </summary>
    public override void Destroy()
    {
        UnityNetWork unetwork = Singleton<UnityNetWork>.Instance;
        if (unetwork != null)
        {
            Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
            protocol.OnResAchievementInfosMessage -= ResAchievementInfos;
            protocol.OnResAchievementInfoMessage -= ResAchievementInfoMsg;
            protocol.OnResAchievementRewardMessage -= ResAchievementRewardMsg;
        }
    }

    public override void Init()
    {
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        configMgr.AchievementConfig.InitNeedAchievementDic();
    }

    /// <summary>
    /// Only an initial login clears the flag, so a fresh full list is needed before single updates
    /// apply again.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (isInit == false)
        {
            return;
        }
        _isInitialized = false;
    }

    public override void OnStart(bool isInit)
    {
        if (isInit == false)
        {
            return;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Achievement,true);
    }

    /// <summary>
    /// Replaces all state from the server list. The visible list is rebuilt before the claimable
    /// list because UpdateCanActiveAchievements reads _curShowAchievementList.
    /// </summary>
    private void ResAchievementInfos(Message msg)
    {
        ResAchievementInfosMessage achievementMsg = msg as ResAchievementInfosMessage;
        _achievementList.Clear();
        _achievementList.AddRange(achievementMsg.GetAchieveInfo());
        _achievementdDic.Clear();
        for (int i = 0; i <_achievementList.Count; i++)
        {
            int id = _achievementList[i].AchieveId;
            if (_achievementdDic.ContainsKey(id))
            {
                UnityEngine.Debug.LogWarningFormat("already has key:{0}", id);
                continue;
            }
            _achievementdDic.Add(id,_achievementList[i]);
        }
        UpdateCurShowList();
        UpdateCanActiveAchievements();
        _isInitialized = true;
        if (OnActiveAchievementChange != null)
        {
            OnActiveAchievementChange();
        }
    }

    /// <summary>
    /// Updates a known id in place. A status change counts only when the new status is 1, and a
    /// value change counts only when the status is unchanged. Example: an entry moving from another
    /// status to 1 with a new value raises NewFinish but not NewValue. An unknown id is added to
    /// both collections.
    /// </summary>
    private void ResAchievementInfoMsg(Message msg)
    {
        ResAchievementInfoMessage achievementInfoMsg = msg as ResAchievementInfoMessage;
        AchievementInfo achievementInfo = achievementInfoMsg.AchieveInfo;
        if (_isInitialized == false)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(string.Format("Achieventment list not initialized!, id: {0}.", achievementInfo.AchieveId));
            }
            return;
        }
        AchievementInfo oldInfo = null;
        bool isValueChange = false;
        bool isStatusChange = false;
        bool isnewly = false;
        if (_achievementdDic.TryGetValue(achievementInfo.AchieveId,out oldInfo))
        {
            if (oldInfo.Status != achievementInfo.Status)
            {
                if (achievementInfo.Status == 1)
                {
                    isStatusChange = true;
                }
            } else if (oldInfo.Value != achievementInfo.Value)
            {
                isValueChange = true;
            }
            oldInfo.Value = achievementInfo.Value;
            oldInfo.Status = achievementInfo.Status;
        }
        else
        {
            _achievementdDic.Add(achievementInfo.AchieveId,achievementInfo);
            _achievementList.Add(achievementInfo);
            isnewly=true;
            if (achievementInfo.Status == 1)
            {
                isStatusChange = true;
            }
            

        }
        if (isStatusChange || isnewly)
        {
            UpdateCurShowList();
        }
        if (OnAchieventmentChange != null)
        {
            if (isStatusChange)
            {
                OnAchieventmentChange(achievementInfo.AchieveId, AchievementChange.NewFinish);
            } else if (isValueChange)
            {
                OnAchieventmentChange(achievementInfo.AchieveId, AchievementChange.NewValue);
            }
        }
        // Appends to the claimable list without a full rebuild, and only for a visible id not
        // already listed, so the event fires once per newly finished id.
        if (isStatusChange && CanShowAchievement(achievementInfo) && !_canFinishedAchievements.Contains(achievementInfo.AchieveId))
        {
            _canFinishedAchievements.Add(achievementInfo.AchieveId);
            if (OnActiveAchievementChange != null)
            {
                OnActiveAchievementChange();
            }
        }
    }

    /// <summary>
    /// On success it sets status 2 on the shared object and rebuilds both lists, since a reward can
    /// hide this entry and reveal the next in its chain. A nonzero result only logs in debug
    /// builds.
    /// </summary>
    private void ResAchievementRewardMsg(Message msg)
    {
        ResAchievementRewardMessage rewardMsg = msg as ResAchievementRewardMessage;
        if (rewardMsg.Result != 0)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning("achievement reward failed " + rewardMsg.AchieveId);
            }
        }
        else
        {
            AchievementInfo info = GetAchievementInfo(rewardMsg.AchieveId);
            if (info==null)
            {
                return;
            }
            info.Status = 2;
            UpdateCurShowList();
            if (OnAchieventmentChange != null)
            {
                OnAchieventmentChange(rewardMsg.AchieveId, AchievementChange.NewReward);
            }
            UpdateCanActiveAchievements();
            if (OnActiveAchievementChange != null)
            {
                OnActiveAchievementChange();
            }
        }
	}

	/// <summary>
	/// State changes only when ResAchievementRewardMsg handles the reply.
	/// </summary>
	public  void ReqAchievementRewardMsg(int id)
	{
		ReqAchievementRewardMessage reqMsg = new ReqAchievementRewardMessage();
		reqMsg.AchieveId = id;
		Singleton<UnityNetWork>.Instance.SendMessage(reqMsg);

	}

    private void UpdateCurShowList()
    {
        FilterAchievementList();
        _curShowAchievementList.Sort(SortAchievement);
    }


    /// <summary>
    /// List.Sort comparison: Finished first, then Unfinish, then any other status, each group
    /// ordered by ascending AchieveId. Example: Finished 5, Unfinish 2, another status 1, Finished
    /// 3 sort as 3, 5, 2, 1.
    /// </summary>
    public static int SortAchievement(AchievementInfo a, AchievementInfo b)
    {
        if (a.Status == (int)AchievementState.Finished && b.Status == (int)AchievementState.Finished)
        {
            return a.AchieveId.CompareTo(b.AchieveId);
        }
        else if (a.Status == (int)AchievementState.Finished && b.Status != (int)AchievementState.Finished)
        {
            return -1;
        }
        else if (a.Status != (int)AchievementState.Finished && b.Status == (int)AchievementState.Finished)
        {
            return 1;
        }
        else if (a.Status == (int)AchievementState.Unfinish && b.Status == (int)AchievementState.Unfinish)
        {
            return a.AchieveId.CompareTo(b.AchieveId);
        }
        else if (a.Status == (int)AchievementState.Unfinish && b.Status != (int)AchievementState.Unfinish)
        {
            return -1;
        }
        else if (a.Status != (int)AchievementState.Unfinish && b.Status == (int)AchievementState.Unfinish)
        {
            return 1;
        }
        return a.AchieveId.CompareTo(b.AchieveId);
    }    

    /// <summary>
    /// Built from the visible list only, so finished entries that are hidden cannot be claimed.
    /// </summary>
    private void UpdateCanActiveAchievements()
    {
        _canFinishedAchievements.Clear();
        for (int i = 0; i < _curShowAchievementList.Count; i++)
        {
            AchievementInfo info = _curShowAchievementList[i];
            if (info.Status == (int)AchievementState.Finished)
            {
                _canFinishedAchievements.Add(info.AchieveId);
            }
        }
    }

    private void FilterAchievementList()
    {
        _curShowAchievementList.Clear();
        for (int i = 0; i < _achievementList.Count; i++)
        {
            AchievementInfo info = _achievementList[i];
            if (CanShowAchievement(info))
            {
                _curShowAchievementList.Add(info);
            }
        }
    }

    /// <summary>
    /// An id with no config is hidden. Non-rewarded entries, and all group-0 entries that are not
    /// rewarded, are hidden only while their NeedAchievement is in the list and not rewarded; a
    /// prerequisite missing from the list does not hide them. Rewarded group-0 entries always show.
    /// </summary>
    private bool CanShowAchievement(AchievementInfo info)
    {
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        AchievementConfigs configs = configMgr.AchievementConfig;
        AchievementConfig config = configs.GetConfigById(info.AchieveId);
        if (config == null)
        {
            return false;
        }
        AchievementInfo preInfo = null;
        if (config.Group == 0)
        {
            if (info.Status == (int)AchievementState.Rewarded)
            {
                return true;
            }
            if (_achievementdDic.TryGetValue(config.NeedAchievement, out preInfo))
            {
                if (preInfo.Status != (int)AchievementState.Rewarded)
                {
                    return false;
                }
            }
            return true;
        } 
        if (info.Status != (int)AchievementState.Rewarded)
        {
            if (_achievementdDic.TryGetValue(config.NeedAchievement, out preInfo))
            {
                if (preInfo.Status != (int)AchievementState.Rewarded)
                {
                    return false;
                }
            }
            return true;
        }
        
        // For rewarded grouped entries, -1 keeps the entry visible. Otherwise it shows only while
        // that id is present and not rewarded.
        int rewardIndex = configs.GetAchcievementIDNeedTheID(info.AchieveId);
        if (rewardIndex == -1)
        {
            return true;
        }
        if (_achievementdDic.TryGetValue(rewardIndex, out preInfo))
        {
            if (preInfo.Status != (int)AchievementState.Rewarded)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Unknown id gives None, Unfinish gives NotFinish and Rewarded gives Rewarded. Any other
    /// status is CanReward when visible, otherwise NeedRewardPreviousAchievement.
    /// </summary>
    public AchievementRewardCheck CanReward(int id)
    {
        AchievementInfo info = GetAchievementInfo(id);
        if (info == null)
        {
            return AchievementRewardCheck.None;
        }
        if (info.Status == (int)AchievementState.Unfinish)
        {
            return AchievementRewardCheck.NotFinish;
        }
        if (info.Status == (int)AchievementState.Rewarded)
        {
            return AchievementRewardCheck.Rewarded;
        }
        return CanShowAchievement(info)?AchievementRewardCheck.CanReward:AchievementRewardCheck.NeedRewardPreviousAchievement;
    }

    /// <summary>
    /// Returns null for an unknown id (logged in debug builds), so callers must check for null.
    /// </summary>
    public AchievementInfo GetAchievementInfo(int id)
    {
        AchievementInfo info = null;
        if (_achievementdDic.TryGetValue(id,out info))
        {
            return info;
        }

        if (Global.DEBUG)
        {
            UnityEngine.Debug.LogWarning("Failed to find Achievement: " + id);
        }
        return null;
    }

    /// <summary>
    /// These properties return the live lists rather than copies, so a caller that edits them
    /// changes the manager's state.
    /// </summary>
    public List<AchievementInfo> AchievementList
    {
        get
        {
            return _achievementList;
        }
    }

    public List<AchievementInfo> CurShowAchievementList
    {
        get
        {
            return _curShowAchievementList;
        }
    }

    public List<int> CanFinishedAchievements
    {
        get
        {
            return _canFinishedAchievements;
        }
    }

    public bool HasCanFinishedAchievement
    {
        get
        {
            return _canFinishedAchievements.Count > 0;
        }
    }

    public List<AchievementInfo> NewShowAchievementsList
    {
        get
        {
            return _newShowAchievementsList;
        }
    }
}
