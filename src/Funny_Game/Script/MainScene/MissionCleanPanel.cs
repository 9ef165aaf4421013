/*
 * Shows sweep results one reward entry at a time for several systems, chosen by the SystemType
 * passed as the open parameter. Open start resets the index, hides all entries and sets the title.
 * Open finish shows the first entry and starts a timer whose callback reveals the next one on each
 * tick. Each reveal fills the entry at _index from the matching manager's reward list, or switches
 * to the clean-over state once every reward is shown, then re-sorts the table and centres on the
 * newest entry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class MissionCleanPanel : MonoBehaviour 
{
    public UIScrollView scrollView;
    public UITable rewardTable;
    public UICenterOnChild centerOnChild;
    public Transform cleanOverRoot;
    public UIButton mask;
    public UILabel labelTitle;

    /// <summary>
    /// Delay passed to the reveal timer, which runs on unscaled time.
    /// </summary>
    public float showRewardDealy = 1f;

    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// Entry cloned by GetRewardItem when more entries are needed than exist; Init takes it from
    /// the first entry found under rewardTable.
    /// </summary>
    private SingleCleanReward _templateSingleReward;
    private List<SingleCleanReward> _rewardList;
    /// <summary>
    /// Number of entries shown so far, which is also the index of the next reward to fill.
    /// </summary>
    private int _index;
    private bool _isCleanOver;
    private SingleCleanReward _reward;
    private TimerEvent _showRewardDelayTimer;
    private SystemType _systemType;
    

    private void Awake()
    {
        if(scrollView == null 
            || rewardTable == null 
            || centerOnChild == null 
            || cleanOverRoot == null
            || mask == null
            || labelTitle == null)
        {
            Debug.LogError("(MisssionCleanPanel)Bind Error: bind objects can not be null.");
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        _openClosePanel.OnOpenFinishedEvent += OnPanelOpenFinish;
        _openClosePanel.OnCloseStartEvent += OnPanelCloseStart;
        Init();
    }

    private void Init()
    {
        _rewardList = new List<SingleCleanReward>();
        rewardTable.GetComponentsInChildren<SingleCleanReward>(_rewardList);

        // Requires at least one SingleCleanReward under rewardTable, since it becomes the clone
        // template.
        _templateSingleReward = _rewardList[0];
        // Vertical sorting lets Reposition order the entries by the y positions set in the reward
        // updates.
        rewardTable.sorting = UITable.Sorting.Vertical;    
    }

	private void OnDestroy()
	{
		if (_openClosePanel != null)
		{
			_openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
			_openClosePanel.OnOpenFinishedEvent -= OnPanelOpenFinish;
            _openClosePanel.OnCloseStartEvent -= OnPanelCloseStart;
		}
	}
    
    private void OnPanelCloseStart()
    {
        // Cancelling here stops reveals as soon as the panel begins closing.
        if (_showRewardDelayTimer != null)
        {
            _showRewardDelayTimer.Cancel();
            _showRewardDelayTimer = null;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        // The open parameter must be a boxed SystemType; it picks the reward source, the title and
        // the description format.
        _systemType = (SystemType)param;

        _index = 0;
        SetCleanOverState(false);
        // Entries created on earlier opens stay in _rewardList and are hidden here for reuse.
        for (int i = _rewardList.Count, k = 0; k < i; k++)
        {
            SingleCleanReward reward = _rewardList[k];
            reward.gameObject.SetActive(false);
        }

        if (_systemType == SystemType.HotSpring)
        {
            labelTitle.text = string.Format(LanUtil.GetLanStr(4021), HotSpringMgr.GetSpringSetting().VipTime);
        }
        else if (_systemType == SystemType.Girls)
        {
            labelTitle.text = LanUtil.GetLanStr(129374);
        }
        else
        {
            labelTitle.text = LanUtil.GetLanStr(4022);
        }
    }

    private void OnPanelOpenFinish()
    {
        // The first entry is revealed at once; the timer reveals the rest.
        UpdateRewardsInfo();
        scrollView.ResetPosition();

        ClearTimer();
        // The reward count for the current system is passed to the timer along with the reveal and
        // completion callbacks.
        int rewardCount = GetRewardCount();
        _showRewardDelayTimer = Singleton<TimerEventMgr>.Instance.Add(showRewardDealy, OnUpdateReward,
            OnUpdateRewardComplete, rewardCount, -1f, TimeType.Unscaled);
    }

    /// <summary>
    /// Systems other than the five listed give a count of 0.
    /// </summary>
    private int GetRewardCount()
    {
        int count = 0;
        GameManager gameMgr = GameManager.Instance;
        switch (_systemType)
        {
            case SystemType.Levels:
                count = gameMgr.Mission.LevelCleanedReward.Count;
                break;
            case SystemType.Soultrial:
                count = gameMgr.SoulTrialMgr.MopRewardList.Count;
                break;
            case SystemType.LimitArena:
                count = gameMgr.LimitArenaMgr.MopRewardList.Count;
                break;
            case SystemType.HotSpring:
                count = gameMgr.HotSpringMgr.RewardInfos.Count;
                break;
            case SystemType.Girls:
                count =  gameMgr.GirlMgr.FastDatingRewardList.Count;
                break;
            default:
                count = 0;
                break;
        }

        return count;
    }

    private void OnUpdateReward()
    {
        UpdateRewardsInfo();
    }

    private void OnUpdateRewardComplete()
    {
        ClearTimer();
    }

    private void ClearTimer()
    {
        if (_showRewardDelayTimer != null)
        {
            _showRewardDelayTimer.Cancel();
            _showRewardDelayTimer = null;
        }
    }

    private void UpdateRewardsInfo()
    {
        if (_systemType == SystemType.Levels)
        {
            UpdateMissionReward();
        }
        else if (_systemType == SystemType.Soultrial)
        {
            UpdateSoulTrialReward();
        }
        else if (_systemType == SystemType.LimitArena)
        {
            UpdateLimitArenaReward();
        }
        else if (_systemType == SystemType.HotSpring)
        {
            UpdateSpringReward();
        }
        else if (_systemType == SystemType.Girls)
        {
            UpdateGirlDatingReward();
        }

        rewardTable.Reposition();
        // cleanOverRoot为最后一项，不会moveback
        Transform moveTarget = _isCleanOver ? cleanOverRoot : _rewardList[_index - 1].transform;
        centerOnChild.FocusOn(moveTarget, Vector3.zero, true, true);
    }

    private void UpdateMissionReward()
    {
        GameManager gameMgr = GameManager.Instance;
        List<LevelRewardInfo> cleaningReward = gameMgr.Mission.LevelCleanedReward;
        int rewardCount = cleaningReward.Count;
        // Fills the next entry while rewards remain; the call after the last one sets the
        // clean-over state instead.
        if (_index < rewardCount)
        {
            _reward = GetRewardItem(_index);
            // The description number is 1-based: entry 0 shows 1.
            string description = String.Format(LanUtil.GetLanStr(39), _index + 1);
            _reward.SetRewardInfo(cleaningReward[_index], description);
            _index++;
        }
        else
        {
            SetCleanOverState(true);
        }

        // Entry i gets y = rewardCount - i, so earlier entries sort higher; with 3 rewards,
        // entries 0, 1 and 2 sit at y 3, 2 and 1.
        Vector3 pos = Vector3.zero;
        for (int i = 0; i < _index; i++)
        {
            pos.y = rewardCount - i;
            _rewardList[i].transform.localPosition = pos;
        }
    }

    private void UpdateSoulTrialReward()
    {
        SoulTrialMgr mgr = GameManager.Instance.SoulTrialMgr;
        List<MopReward> cleaningReward = mgr.MopRewardList;
        // 从最高挂机层数依次减去
        int levelValue = mgr.MaxMopLevel - cleaningReward.Count + _index + 1;
        string description = String.Format(LanUtil.GetLanStr(39), levelValue);
        SetMopRewardInfo(cleaningReward, description);
    }

    private void UpdateLimitArenaReward()
    {
        LimitArenaMgr mgr = GameManager.Instance.LimitArenaMgr;
        List<MopReward> cleaningReward = mgr.MopRewardList;
        // Same numbering based on CurMaxWinTimes: 5 wins with 2 rewards labels the entries 4 and
        // 5.
        int levelValue = mgr.CurMaxWinTimes - cleaningReward.Count + _index + 1;
        string description = String.Format(LanUtil.GetLanStr(39), levelValue);
        SetMopRewardInfo(cleaningReward, description);
    }

    private void UpdateSpringReward()
    {
        List<MopReward> cleaningReward = GameManager.Instance.HotSpringMgr.RewardInfos;
        string description = String.Format(LanUtil.GetLanStr(2703), _index + 1);
        SetMopRewardInfo(cleaningReward, description);
    }

    private void UpdateGirlDatingReward()
    {
        GirlMgr mgr = GameManager.Instance.GirlMgr;
        List<MopReward> cleaningReward = mgr.FastDatingRewardList;
        List<int> girlIdList = mgr.FastHasDatingRewardGirlIdList;
        string description = string.Empty;
        // Rewards past the end of the girl id list get an empty description.
        if (_index < girlIdList.Count)
        {
            int girlId = mgr.FastHasDatingRewardGirlIdList[_index];
            // 约会完成对白列表ID等于配置表约会ID
            int datingId = ConfigManager.Instance.GirlConfig.GetConfigById(girlId).Name;
            description = LanUtil.GetLanStr(datingId);
        }
        
        SetMopRewardInfo(cleaningReward, description);
    }

    /// <summary>
    /// Shared reveal step for MopReward lists; it works like UpdateMissionReward but converts each
    /// entry with GetRewardInfo.
    /// </summary>
    private void SetMopRewardInfo(List<MopReward> mopRewardList, string description)
    {
        int rewardCount = mopRewardList.Count;
        if (_index < rewardCount)
        {
            _reward = GetRewardItem(_index);
            _reward.SetRewardInfo(mopRewardList[_index].GetRewardInfo(), description);
            _index++;
        }
        else
        {
            SetCleanOverState(true);
        }

        Vector3 pos = Vector3.zero;
        for (int i = 0; i < _index; i++)
        {
            pos.y = rewardCount - i;
            _rewardList[i].transform.localPosition = pos;
        }
    }

    // 根据关卡index获得栅格
    private SingleCleanReward GetRewardItem(int index)
    {
        SingleCleanReward item = null;
        // Existing entries are reused; beyond them the template is cloned, parented under
        // rewardTable with its scale copied, and appended. Callers pass _index, which grows by one
        // per filled entry, so each clone lands at position index.
        if (index < _rewardList.Count)
        {
            item = _rewardList[index];
        }
        else
        {
            Transform trans = _templateSingleReward.transform;
            item = GameObject.Instantiate(_templateSingleReward, trans.position, trans.rotation) as SingleCleanReward;
            item.transform.parent = rewardTable.transform;
            item.transform.localScale = trans.localScale;
            _rewardList.Add(item);
        }
        item.gameObject.SetActive(true);
        return item;
    }

    private void SetCleanOverState(bool isOver)
    {
        _isCleanOver = isOver;
        cleanOverRoot.gameObject.SetActive(_isCleanOver);
        // The mask button can be clicked only once every reward has been shown.
        mask.isEnabled = _isCleanOver;
    }
}
