/*
 * Shows a set of reward tiers with one exchange button. Init takes the tier list, fills pooled
 * item views with a box sprite for each tier, and enables the button if any tier is Reached.
 * UpdateInfo refreshes item states and the button when the changed tier belongs to the current
 * list. OnExchange requests every Reached tier at once through CampSpecialMgr and disables the
 * button only when the result is OK.
 */
using System.Collections.Generic;
using UnityEngine;

public class RechargeDaysGoldVoPanel : MonoBehaviour
{
    public UIButton btnExchange;
    public UILabel exchangeLab;
    public UIGrid GridReward;
    public UILabel daysLab;
    public RechargeDaysGoldVoItem reward;
    public string[] boxSpriteList;
    List<CampVoExtend> _infoList = new List<CampVoExtend>();  
    bool _isCanReward = false;
    List<CampVoExtend> _canRewardList = new List<CampVoExtend>();
    List<RechargeDaysGoldVoItem> _rewardInfoList = new List<RechargeDaysGoldVoItem>();
    void Awake()
    {
        if (btnExchange == null || GridReward == null || daysLab == null || boxSpriteList.Length == 0 || exchangeLab == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("RechargeDaysGoldVoPanel component not bind!");
            }
        }
        // The pool starts with the item views already under the grid.
        GridReward.GetComponentsInChildren<RechargeDaysGoldVoItem>(_rewardInfoList);
        EventDelegate.Add(btnExchange.onClick, OnExchange);
    }
    public void Init(List<CampVoExtend> subInfoList)
    {
        _infoList = subInfoList;
		_isCanReward = false;
        // Stops at the first Reached tier, since one is enough to enable the button.
        for (int i = 0; i < _infoList.Count; i++)
        {
            if(_infoList[i].RewardState == CampRewardState.Reached)
            {
                _isCanReward = true;
                break;
            }
        }
        SetRewardGrid();
        SetButtonState(_isCanReward);
        // Needs a non-empty list, because the days label reads the first tier's Denominator.
        daysLab.text = string.Format(LanUtil.GetLanStr(101305), _infoList[0].Denominator);
    }
    void SetRewardGrid()
    {
        int i = 0;
        for (; i < _infoList.Count; i++)
        {
            RechargeDaysGoldVoItem campItem = GetReward(i);
            // Tiers beyond the sprite array reuse the last sprite. With 3 sprites and 5 tiers,
            // tiers 3 and 4 use index 2.
            string spr = (i < boxSpriteList.Length) ? boxSpriteList[i] : boxSpriteList[boxSpriteList.Length - 1];
            campItem.Init(_infoList[i],spr);
        }
        // Continues from i, the tier count, hiding leftover pooled items from a longer earlier
        // list.
        for (int count = _rewardInfoList.Count; i < count; i++)
        {
            _rewardInfoList[i].gameObject.SetActive(false);
        }
        GridReward.Reposition();
    }
    RechargeDaysGoldVoItem GetReward(int index)
    {
        RechargeDaysGoldVoItem campItem = null;
        if(index < _rewardInfoList.Count) 
        {
            campItem = _rewardInfoList[index];
        }
        else 
        {
            Transform templeteTf = reward.transform;
            campItem = Instantiate(reward, templeteTf.position, templeteTf.rotation) as RechargeDaysGoldVoItem;
            // Clones are placed under the template's parent, with the template's scale.
            campItem.transform.parent = templeteTf.parent;
            campItem.transform.localScale = templeteTf.localScale;
            _rewardInfoList.Add(campItem);
        }
        campItem.gameObject.SetActive(true);
        return campItem;
    }
    public void UpdateInfo(CampVoExtend info)
    {
        // Updates that are not for a tier in the current list are ignored.
        if (_infoList.Contains(info))
        {
            _isCanReward = false;
            for (int i = 0; i < _infoList.Count; i++)
            {
                if (_infoList[i].RewardState == CampRewardState.Reached)
                {
                    _isCanReward = true;
                }
                // Indexes the pool in step with _infoList, which SetRewardGrid has grown to at
                // least that length.
                _rewardInfoList[i].SetRewardedState(_infoList[i].RewardState);
            }
            SetButtonState(_isCanReward);
        }
    }
    void OnExchange()
    {
        var campSpecialMgr = Singleton<GameManager>.Instance.CampSpecialMgr ;
        // The shared list is rebuilt on every click with only the Reached tiers.
        _canRewardList.Clear();
        for (int i = 0; i < _infoList.Count; i++)
        {
            if (_infoList[i].RewardState == CampRewardState.Reached)
            {
                _canRewardList.Add(_infoList[i]);
            }
        }
        var result = campSpecialMgr.ReqExchangeList(_canRewardList);
        if (result == CampGetRewardResultExtend.OK)
        {
            // On any other result the button state is left as it was.
            _isCanReward =false;
            SetButtonState(_isCanReward);
        }
    }
    void SetButtonState(bool isCanReward)
    {
        btnExchange.isEnabled = isCanReward;
        // If any tier is not yet Rewarded, the label shows string 4822. Only when all tiers are
        // Rewarded, or the list is empty, does it show 6811.
        for (int i = 0; i < _infoList.Count; i++)
        {
            if (_infoList[i].RewardState != CampRewardState.Rewarded)
            {
                exchangeLab.text = LanUtil.GetLanStr(4822);
                return;
            }
        }
        exchangeLab.text = LanUtil.GetLanStr(6811);
    }
}
