/*
 * Shows one camp task as a list item: its name, description, progress, how many times the reward
 * was claimed, the reward items and a claim button. Init stores the task's id, main group and sub
 * group and sets the fixed texts, then hands off to UpdateInfo. UpdateInfo can be called again on
 * its own to refresh the state-dependent parts. A button click runs OnGetReward, which uses the
 * stored ids to fetch the current data from CampSpecialMgr, so Init must have run before the first
 * click.
 */
using UnityEngine;

public class CampSpecialRewardVoItem : CampBaseItem
{
    public UILabel labelCampName;
    public UILabel labelCampDescribe;
    public UIButton btnGetReward;              //领取任务奖励按钮

    public UILabel labelRewardState;

    public CampLinkGroup linkGroup;

    public UILabel labelProgress;              //简易进度计数器label
    public UISlider progress;                  //简易进度条
    public UILabel newLabelProgress;           //进度计数器label
    public UISlider newProgress;               //带条块进度条

    public UILabel labelRewardTimes;

    public CampRewardItem reward;              //奖励背包

    /// <summary>
    /// The binding check only logs, and only when Global.DEBUG is set; the click handler is
    /// registered either way.
    /// </summary>
    void Awake()
    {
        if (labelCampName == null || 
            labelCampDescribe == null || 
            btnGetReward == null ||
            reward == null ||
            labelRewardState == null||
            newLabelProgress == null||
            newLabelProgress == null)
        {
            if (Global.DEBUG)
                Debug.LogError("CampRewardVoItem component not bind!");
        }

        EventDelegate.Add(btnGetReward.onClick, OnGetReward);
    }

    public override void Init(CampVoExtend campVo)
    {
        // These base-class fields are the lookup key OnGetReward passes to
        // CampSpecialMgr.GetCampVo.
        _id = campVo.Id;
        _mainGroup = campVo.MainGroup;
        _group = campVo.SubGroup;

        labelCampName.text = campVo.Name;
        labelCampDescribe.text = campVo.Describe;

        UpdateInfo(campVo);
    }

    public override void UpdateInfo(CampVoExtend campVo)
    {
        CampRewardState state = campVo.RewardState;

        // Only the Reached state makes the button clickable; UnReach and Rewarded both disable it.
        btnGetReward.isEnabled = (state == CampRewardState.Reached);
        // Rewarded gets one language string and every other state gets the other.
        labelRewardState.text = (state == CampRewardState.Rewarded) ? LanUtil.GetLanStr(6811): LanUtil.GetLanStr(101100);
        //主要是判断此项任务是否可以跳转到其他系统
        if (linkGroup != null)
        {
            // The link group is shown only while the target is unreached, and it points at
            // campVo.TargetSystem.
            if (state == CampRewardState.UnReach)
            {
                linkGroup.gameObject.SetActive(true);
                linkGroup.Init(campVo.TargetSystem);
            }
            else
            {
                ////挂件是否展示控制在此
                linkGroup.gameObject.SetActive(false);
            }
        }

        // Clamping keeps both the text and the bar at full, e.g. 12 of 10 shows 10/10 and a bar
        // value of 1.0.
        int numerator = Mathf.Min(campVo.Numerator, campVo.Denominator);
        if (progress != null)
            progress.gameObject.SetActive(true);
        if (newProgress != null)
            newProgress.gameObject.SetActive(false);
        //普通活动任务的完成进度显示切换到此条进度条
        if (labelProgress != null)
        {
            labelProgress.text = string.Format(LanUtil.GetLanStr(1004), numerator, campVo.Denominator);
        }
        if (progress!=null)
        {
            // A zero denominator gives 0 instead of dividing by zero; otherwise this is float
            // division, e.g. 3 of 4 gives 0.75.
            progress.value = (campVo.Denominator == 0 ? 0 : numerator * 1.0f / campVo.Denominator);
        }
        if (labelRewardTimes != null)
        {
            // A total of -1 is special-cased: a fixed language string replaces the number in the
            // second slot.
            if(campVo.TotalRewardTimes == -1)
                labelRewardTimes.text = string.Format(LanUtil.GetLanStr(129510), campVo.RewardedTimes, LanUtil.GetLanStr(2201));
            else
                labelRewardTimes.text = string.Format(LanUtil.GetLanStr(129510), campVo.RewardedTimes, campVo.TotalRewardTimes);
        }
        
        this.reward.Init(campVo.GetRewardItemList());
    }

    void OnGetReward()
    {
        CampSpecialMgr mgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        CampVoExtend campVo = mgr.GetCampVo(_id, _mainGroup, _group);
        // When the manager returns an item for this reward list, a tip naming that item's
        // configured name is shown and no request is sent. Only a null result sends the exchange
        // request for _id.
        ItemInfo info = CampSpecialMgr.GetFullItemAfterReward(campVo.GetRewardItemList());
        if (info != null)
        {
            ItemConfig item = Singleton<ConfigManager>.Instance.Item.GetConfigById(info.ItemId);
            string str = string.Format(LanUtil.GetLanStr(129381), LanUtil.GetLanStr(item.ItemName));
            Singleton<AlertMgr>.Instance.OpenSimpleTips(str);
        }
        else
        {
            mgr.ReqExchange(_id);
        }
    }   
}
