/*
 * One reward row of a normal event: Init stores the event's id and groups and fills the fixed
 * texts, and UpdateInfo redraws the state-dependent parts. The claim button uses the stored key to
 * look up the current CampVo from CampMgr before asking the server for the reward.
 */
using UnityEngine;

/// <summary>
/// 普通活动的一条奖励：名称、描述、进度、奖励物品与领奖按钮(达成才能领)
/// </summary>
public class CampRewardVoItem : CampBaseItem
{
    public UILabel labelCampName;
    public UILabel labelCampDescribe;
    public UILabel labelProgress;
    public UILabel labelRewardState;
    public UIButton btnGetReward;
    public CampRewardItem reward;

    void Awake()
    {
        if (labelCampName == null || labelCampDescribe == null || labelProgress == null || labelRewardState == null || btnGetReward == null || reward == null)
        {
            if (Global.DEBUG)
                Debug.LogError("CampRewardVoItem component not bind!");
        }

        EventDelegate.Add(btnGetReward.onClick, OnGetReward);
    }

    public override void Init(CampVo campVo)
    {
        // These inherited fields are the key OnGetReward uses to fetch the current data later.
        _id = campVo.Id;
        _mainGroup = campVo.MainGroup;
        _group = campVo.SubGroup;

        labelCampName.text = campVo.Name;
        labelCampDescribe.text = campVo.Describe;

        UpdateInfo(campVo);
    }

    public override void UpdateInfo(CampVo campVo)
    {
        CampRewardState state = campVo.RewardState;
        btnGetReward.isEnabled = state == CampRewardState.Reached;
        // Only Rewarded uses the first text; every other state shows the second.
        labelRewardState.text = state == CampRewardState.Rewarded ? LanUtil.GetLanStr(6811) : LanUtil.GetLanStr(101100);
        // Progress is capped at the target, e.g. 12 of 10 shows as 10/10.
        labelProgress.text = string.Format(LanUtil.GetLanStr(1004), Mathf.Min(campVo.Numerator, campVo.Denominator), campVo.Denominator);
        reward.Init(campVo.GetRewardItemList());
    }

    void OnGetReward()
    {
        CampMgr campMgr = Singleton<GameManager>.Instance.CampMgr;
        CampVo campVo = campMgr.GetCampVo(_id, _mainGroup, _group);
        ItemInfo fullItem = CampMgr.GetFullItemAfterReward(campVo.GetRewardItemList());
        // A non-null item blocks the request and shows a tip naming that item.
        if (fullItem != null)
        {
            ItemConfig itemCfg = Singleton<ConfigManager>.Instance.Item.GetConfigById(fullItem.ItemId);
            Singleton<AlertMgr>.Instance.OpenSimpleTips(string.Format(LanUtil.GetLanStr(129381), LanUtil.GetLanStr(itemCfg.ItemName)));
            return;
        }
        campMgr.ReqGetReward(_id, _mainGroup, _group);
    }
}
