/*
 * Shows one recharge welfare entry. UpdateInfo looks up a RechargeWelfareInfo by id and
 * CampEntranceType from RechargeWelfareMgr, then sets the fight-ability text, the button
 * visibility, the state text, the title sprite and the reward items. Clicking the prize button
 * sends a reward request for the id and type stored by the last UpdateInfo call.
 */
using UnityEngine;
using System.Collections.Generic;

public class RechargeRewardItem : MonoBehaviour
{
    public UIButton prizeButton;
    public UIButton backButton;
    public UILabel rewardState;
    public UISprite rewardDes;
    public string tiltleSprName;
    public RebatePlanPanel rechargeWelfarePanel;
    public UIGrid rewardGrid;

    //战力
    public UILabel zhanliLabel;
    public GameObject zhanliObj;

    private List<ItemIconInfo> _rewarditemList;

    public CampRewardItem rewardItem;
    private ItemIconInfo _templateIcon;
    private RewardPanel _rewardPanel;
    private int _id;
    private CampEntranceType _type;

    private List<RewardItem> _rewardedItemList = new List<RewardItem>();

    public int Id { get { return _id; } }

    void Awake()
    {
        if (prizeButton == null || rewardState == null || rewardDes == null ||
            rewardGrid == null || rewardItem == null || backButton == null || tiltleSprName == null)
        {
            if (Global.DEBUG)
                Debug.LogError("RechargeRewardItem component not bind! ");
        }
        _rewarditemList = new List<ItemIconInfo>();
        // The icons under the grid are collected, and the first is kept as a template.
        rewardGrid.GetComponentsInChildren<ItemIconInfo>(_rewarditemList);
        _templateIcon = _rewarditemList[0];

        EventDelegate.Add(prizeButton.onClick, OnClickButton);
    }

    public void UpdateInfo(int id, CampEntranceType type)
    {
        _type = type;
        _id = id;
        RechargeWelfareInfo info = Singleton<GameManager>.Instance.RechargeWelfareMgr.GetRechargeWelfare(id, type);
        CampRewardState state = info.RewardState;

        if (zhanliLabel != null)
        {
            zhanliLabel.text = info.FightAbility;
        }

        if (zhanliObj != null)
        {
            // int.Parse throws FormatException when FightAbility is not an integer; a value of
            // zero hides the fight-ability object.
            if (int.Parse(info.FightAbility) == 0)
            {
                zhanliObj.SetActive(false);
            }
            else
            {
                zhanliObj.SetActive(true);
            }

        }

        // Reached shows only the prize button, NotReached or Rewarded shows only the back button,
        // and any other state shows neither.
        prizeButton.gameObject.SetActive(state == CampRewardState.Reached);
        backButton.gameObject.SetActive(state == CampRewardState.NotReached || state == CampRewardState.Rewarded);
        // Reached and NotReached get their own texts; every other state, Rewarded included, gets
        // the third.
        if (state == CampRewardState.Reached)
        {
            rewardState.text = LanUtil.GetLanStr(4822);
        }
        else if (state == CampRewardState.NotReached)
        {
            rewardState.text = LanUtil.GetLanStr(1000110);
        }
        else
        {
            rewardState.text = LanUtil.GetLanStr(6811);
        }
        // The sprite name is tiltleSprName with info.Des appended, and MakePixelPerfect then
        // resizes the sprite to that image's native size.
        rewardDes.spriteName = tiltleSprName + info.Des;
        rewardDes.GetComponent<UISprite>().MakePixelPerfect();
        if (rewardItem != null)
        {
            rewardItem.Init(info.RewardInfo, false);
        }
    }

    private void OnClickButton()
    {
        // The request passes the id and type stored by the last UpdateInfo call to
        // RechargeWelfareMgr.
        CampRewardState result = Singleton<GameManager>.Instance.RechargeWelfareMgr.ReqGetReward(_id, _type);
    }
}
