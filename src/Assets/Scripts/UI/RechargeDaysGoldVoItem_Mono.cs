/*
 * Shows one reward box of a recharge-days row: a progress text, a box sprite and markers for
 * claimed or claimable. Init copies the item infos of the entry's rewards into _rewardList.
 * Clicking the box opens the total-reward tips panel with that list.
 */
using System.Collections.Generic;
using UnityEngine;

public class RechargeDaysGoldVoItem : MonoBehaviour
{
    public UILabel progressLab;
    public UISprite reward;
    public UIButton rewardViewBtn;
    public GameObject rewarded;
    public GameObject isCanReward;

    private List<ItemInfo> _rewardList = new List<ItemInfo>();

    private void Awake()
    {
        if (progressLab == null ||reward == null || rewardViewBtn == null || isCanReward == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("RechargeDaysGoldVoItem component not bind!");
            }
        }
        
        EventDelegate.Add(rewardViewBtn.onClick, OnRewardClick);
    }


    public void Init(CampVoExtend info, string boxSprite)
    {
        // The list is cleared first so that re-binding the row does not accumulate rewards from
        // earlier entries.
        _rewardList.Clear();

        // Progress shows Ext1 over Denominator through format 1004.
        progressLab.text = string.Format(LanUtil.GetLanStr(1004), info.Ext1, info.Denominator);

        for (int i = 0; i < info.GetRewardItemList().Count; ++i)
        {
            _rewardList.Add(info.GetRewardItemList()[i].ItemInfo);
        }

        reward.spriteName = boxSprite;
        rewardViewBtn.normalSprite = boxSprite;

        SetRewardedState(info.RewardState);
    }


    /// <summary>
    /// Rewarded shows only the claimed marker and Reached only the claimable marker; any other
    /// state hides both.
    /// </summary>
    public void SetRewardedState(CampRewardState state)
    {
        rewarded.SetActive(state == CampRewardState.Rewarded);
        isCanReward.SetActive(state == CampRewardState.Reached);
    }

    private void OnRewardClick()
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;

        if (uiMgr.OpenPanel(PanelType.TotalRewardTipsPanel))
        {
            TotalRewardPanel rewardUI = uiMgr.GetPanel(PanelType.TotalRewardTipsPanel).GetComponent<TotalRewardPanel>();
            rewardUI.Init(_rewardList);
        }
    }
}
