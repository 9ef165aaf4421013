/*
 * Fills one reward row with a title and a set of item icons, either from a given reward list or
 * from the VIP level configuration for one level. Both overloads share one pool of icons collected
 * under the grid in Awake. Existing icons are reused in order, extra ones are cloned from the
 * first, surplus ones are hidden, and then the grid is repositioned.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// vip welfare reward item
/// </summary>
public class VipWelfareRewardItem : MonoBehaviour
{
    public UILabel      labelRewardTittle;
    public UIGrid       rewardGrid;
    public GameObject   reach;

    /// <summary>
    /// Icon pool that only grows; its first entry serves as the template for clones.
    /// </summary>
    List<ItemIconInfo> _rewardIcons;
    ItemIconInfo _templateIcon;
	
    void Awake()
    {
        if (labelRewardTittle == null || rewardGrid == null)
        {
            if (Global.DEBUG) Debug.LogError("VipWelfareRewardItem component not bind!");
        }

        _rewardIcons = new List<ItemIconInfo>();
        rewardGrid.GetComponentsInChildren<ItemIconInfo>(_rewardIcons);

        // The grid must hold at least one ItemIconInfo child, or this index throws.
        _templateIcon = _rewardIcons[0];
    }

    public void SetRewardInfo(List<RewardItem> rewardList)
    {
        int curVipLevel = GameManager.Instance.VipMgr.CurVipLv;

        // At VIP level 0 the title is formatted with level 1; at any other level a fixed string is
        // used.
        labelRewardTittle.text = curVipLevel == 0 ? string.Format(LanUtil.GetLanStr(6583), 1) : LanUtil.GetLanStr(6584);

        ItemIconInfo item;
        int index = 0;
        // With 5 pooled icons and 3 rewards, icons 0 to 2 are shown and icons 3 and 4 are hidden.
        // With 7 rewards, two clones are added and kept for later calls.
        for (; index < rewardList.Count; index++)
        {
            RewardItem reward = rewardList[index];
            if (index < _rewardIcons.Count)
            {
                item = _rewardIcons[index];
            }
            else
            {
                Transform templateItemTransform = _templateIcon.transform;
                item = Object.Instantiate(_templateIcon, templateItemTransform.position, templateItemTransform.rotation) as ItemIconInfo;
                // Clones share the template's parent and copy its local scale, so the grid lays
                // them out alike.
                item.transform.parent = templateItemTransform.parent;
                item.transform.localScale = templateItemTransform.localScale;
                _rewardIcons.Add(item);
            }
            item.gameObject.SetActive(true);
            item.SetItem(reward.itemId, reward.itemCount);

        }
        for (; index < _rewardIcons.Count; index++)
        {
            _rewardIcons[index].gameObject.SetActive(false);
        }
        rewardGrid.Reposition();

    }

    public void SetRewardInfo(int vipLevel)
    {
        labelRewardTittle.text = string.Format(LanUtil.GetLanStr(6583), vipLevel);

        // The reached marker is optional and shows once the current VIP level is at least this
        // row's level.
        if (reach != null)
        {
            reach.SetActive(vipLevel <= GameManager.Instance.VipMgr.CurVipLv);
        }

        VipLevelConfig vipConfig = ConfigManager.Instance.VipLevelConfig.GetConfigById(vipLevel);
        // Icons come from this level's VipGift entries rather than from a passed list.
        RewardItem[] itesm       = vipConfig.VipGift;

        ItemIconInfo item;
        int index = 0;
        for(; index < itesm.Length; index++)
        {
            RewardItem reward = itesm[index];
            if(index < _rewardIcons.Count)
            {
                item = _rewardIcons[index];
            }
            else
            {
                Transform templateItemTransform = _templateIcon.transform;
                item = Object.Instantiate(_templateIcon, templateItemTransform.position, templateItemTransform.rotation) as ItemIconInfo;
                item.transform.parent = templateItemTransform.parent;
                item.transform.localScale = templateItemTransform.localScale;
                _rewardIcons.Add(item);
            }
            item.gameObject.SetActive(true);
            item.SetItem(reward.itemId, reward.itemCount);
           
        }
        for (; index < _rewardIcons.Count;index++)
        {
            _rewardIcons[index].gameObject.SetActive(false);
        }
        rewardGrid.Reposition();
    }
}
