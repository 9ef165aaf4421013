/*
 * Shows one answer-reward tier. Init reads the tier's config and the manager's state, then shows
 * progress capped at the target, the first reward's icon and the claim state. The button is
 * enabled only in the Reach state, and a click raises GetEvent with the tier id, which AnswerPanel
 * forwards to the manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnswerRewardItem : MonoBehaviour
{
    public ItemIconInfo rewardIcon;
    public UILabel labelProgress;
    public UIButton btnReward;
    public UILabel labelRewardState;

    public event Callback<int> GetEvent;


    private int _id;
    private List<RewardItem> _rewardList = new List<RewardItem>();

    private void Awake()
    {
        if (rewardIcon == null || labelProgress == null || btnReward == null || labelRewardState == null)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogError("AnswerRewardItem component not bind!");
            }
        }

        EventDelegate.Add(btnReward.onClick, OnReward);
    }

    public void Init(int id)
    {
        this._id = id;

        ExamRewardConfig examReward = ConfigManager.Instance.ExamRewardConfig.GetConfigById(id);
        AnswerMgr mgr = GameManager.Instance.AnswerMgr;
        AnswerMgr.RewardState state = mgr.GetRewardState(this._id);
        labelProgress.gameObject.SetActive(state != AnswerMgr.RewardState.Rewarded);
        // Progress is capped at the target. For example, RightNum 7 with Integral 5 shows 5
        // against 5.
        int num = Mathf.Min(mgr.RightNum,examReward.Integral);
        labelProgress.text = string.Format(LanUtil.GetLanStr(101503), num, examReward.Integral);

        _rewardList.Clear();
        _rewardList.AddRange(examReward.Reward);
        // The first reward entry supplies the icon, so the config needs at least one reward. The
        // full list is passed along with it.
        RewardItem rewardItem = _rewardList[0];
        rewardIcon.SetItem(rewardItem.itemId, rewardItem.itemCount, _rewardList);

        labelRewardState.text = state == AnswerMgr.RewardState.Rewarded ? LanUtil.GetLanStr(101101) : LanUtil.GetLanStr(101100);
        btnReward.isEnabled = state == AnswerMgr.RewardState.Reach;
    }


    private void OnReward()
    {
        if (GetEvent != null)
        {
            GetEvent(this._id);
        }
    }
}
