/*
 * Shows the player's VIP level, progress toward the next level and a scrollable row of privilege
 * descriptions, one for each level from 0 to the maximum. Awake builds the description items once
 * and subscribes to the panel's open event and to three VipMgr events. Opening the panel, or a
 * base-info change while it is open, runs UpdateVipInfo, which refreshes the header, every item
 * and the scroll position. Gift events refresh the matching items and the gift subpanel, then open
 * a reward panel listing the received gifts. Description items call back into OpenVipGiftPanel to
 * show the gift panel for their own level.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// User interface: VIP panel.
/// </summary>

[RequireComponent(typeof(OpenClosePanel))]
public class VipPanel : MonoBehaviour
{
    public UILabel vipLab;
    public UILabel nextLvLab;
    public UILabel nextLvNeedSoul;
    public UILabel progressLab;
    public UIProgressBar progress;
    public GameObject maxVipObj;
    public UIGrid vipPrivilegeGrid;
    public VipPrivilegeDescItem templateDescItem;
    public UIScrollView uiScrollView;
    /// <summary>
    /// Horizontal scroll distance for one description item; TurnVipDescItem multiplies it by the
    /// level it centres on.
    /// </summary>
    public float descItemMoveDistance;
    public OpenClosePanel vipGiftPanel;
   
    private VipGiftPanel _vipGiftPanel;
    /// <summary>
    /// Holds the template followed by its clones in level order, so index i is the item for VIP
    /// level i and the list has VipMaxLv + 1 entries.
    /// </summary>
    private List<VipPrivilegeDescItem> _descList;
    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Reused buffer for the reward panel, cleared and refilled for each received gift.
    /// </summary>
    private List<RewardItem> _rewardList = new List<RewardItem>();
    private RewardPanel _rewardPanel;

    void Awake()
    {
        // If any binding is missing, the method returns before items are built or any handler
        // below is attached.
        if (vipLab == null || nextLvLab == null || nextLvNeedSoul == null || progressLab == null || progress == null
            || maxVipObj == null || vipPrivilegeGrid == null || templateDescItem == null || uiScrollView == null  || vipGiftPanel == null)
        {
            if (Global.DEBUG) Debug.LogWarning("VipPanel bind error");
            return;
        }
        _vipGiftPanel = vipGiftPanel.GetComponent<VipGiftPanel>();
        if (_vipGiftPanel == null)
        {
            if (Global.DEBUG) Debug.LogWarning("VipGiftPanel not find.");
            return;
        }
        InitVipPrivilegeDesc();

        //Open Events:
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        GameManager gameMgr = GameManager.Instance;
        gameMgr.VipMgr.OnVipBaseInfoChangeEvent += OnVipBaseInfoChange;
        gameMgr.VipMgr.OnVipGiftsRefreshEvent += OnVipGiftsRefresh;
        gameMgr.VipMgr.OnReceiveVipGiftEvent += OnReceiveVipGift;
    }


    void OnDestroy()
    {
        GameManager gameMgr = GameManager.Instance;
        if (gameMgr!=null)
        {
            gameMgr.VipMgr.OnVipBaseInfoChangeEvent -= OnVipBaseInfoChange;
            gameMgr.VipMgr.OnVipGiftsRefreshEvent -= OnVipGiftsRefresh;
            gameMgr.VipMgr.OnReceiveVipGiftEvent -= OnReceiveVipGift;
        }
    }
    //first refresh after open the panel
    void OnOpenStart(object param)
    {
        UpdateVipInfo();

    }
    //refresh vip base infos after vip info changed
    private void OnVipBaseInfoChange( VipMgr.VipAttributeType vipChangedType  )  
    {
        // Changes that arrive while the panel is closed are ignored; the next open refreshes
        // everything through OnOpenStart.
        if (!_openClosePanel.IsOpened)
            return;
        UpdateVipInfo();
    }

    private void InitVipPrivilegeDesc()
    {
        // Items are named by level and ordered by SortItem, so level 10 follows level 9 rather
        // than level 1, where a text sort would place it.
        vipPrivilegeGrid.sorting = UIGrid.Sorting.Custom;
        vipPrivilegeGrid.onCustomSort = SortItem;
        _descList = new List<VipPrivilegeDescItem>();
        int maxVipLv = GameManager.Instance.VipMgr.VipMaxLv;
        Transform templateItemTransform = templateDescItem.transform;

        // The scene's template itself becomes the level 0 entry, so only levels 1 to VipMaxLv are
        // cloned.
        _descList.Add(templateDescItem);
        //vip unset
        templateDescItem.InitVipDescInfo(0);
        templateDescItem.name = "0";
        Transform gridTransform = vipPrivilegeGrid.transform;
        for (int i = 1; i < maxVipLv + 1; i++)
        {
            VipPrivilegeDescItem item = Object.Instantiate(templateDescItem, templateItemTransform.position, templateItemTransform.rotation) as VipPrivilegeDescItem;
            Transform itemTransform = item.transform;
            // Each clone is moved under the grid, and its scale and rotation are reset so it
            // matches the template after parenting.
            itemTransform.parent = gridTransform;
            itemTransform.localScale = Vector3.one;
            itemTransform.localRotation = templateItemTransform.localRotation;
            item.InitVipDescInfo(i);
            item.name = i.ToString();
            _descList.Add(item);
        }
    }

    //refresh vip base info 
    private void UpdateVipInfo()
    {
        VipMgr vipMgr = GameManager.Instance.VipMgr;
        vipLab.text = vipMgr.CurVipLv.ToString();
        if (vipMgr.CurVipLv < vipMgr.VipMaxLv)
        {
            maxVipObj.SetActive(false);
            nextLvLab.gameObject.SetActive(true);
            nextLvNeedSoul.gameObject.SetActive(true);
            progressLab.gameObject.SetActive(true);
            //have charged 
            float curNum = vipMgr.GetVipChargeSoulBalance()/100f;
            //need to charge
            float maxNum = vipMgr.GetRequiredChargeSoulToUpgrade(vipMgr.CurVipLv, (vipMgr.CurVipLv + 1)) / 100f;
            // Both amounts are scaled by 1/100 before display. With a balance of 2500 and a
            // requirement of 10000, the bar reads 0.25, the progress label shows 25 of 100 and 75
            // is shown as remaining.
            progress.value = curNum / maxNum;

            nextLvLab.text = string.Format(LanUtil.GetLanStr(6505), vipMgr.CurVipLv + 1);
            nextLvNeedSoul.text = string.Format(LanUtil.GetLanStr(6516), maxNum - curNum);
            progressLab.text = string.Format(LanUtil.GetLanStr(6504), curNum, maxNum);
        }
        else
        {
            // At the top level, the next-level labels are hidden and the bar is drawn full.
            maxVipObj.SetActive(true);
            nextLvLab.gameObject.SetActive(false);
            nextLvNeedSoul.gameObject.SetActive(false);
            progressLab.gameObject.SetActive(false);
            progress.value = 1.0f;
        }
        // Every description item is recoloured for the current level and has its gift tags
        // refreshed before the view is scrolled.
        for (int i = 0; i < _descList.Count; i++ )
        {
            _descList[i].SetVipStatus(vipMgr.CurVipLv);
            _descList[i].UpdateVipGiftState();
        }
        TurnVipDescItem();
    }

    void TurnVipDescItem()
    {

        VipMgr vipMgr = GameManager.Instance.VipMgr;
        int centerVip = vipMgr.CurVipLv;
        // At the top level, the view centres on the previous item instead. With a maximum of 10
        // and a current level of 10, it scrolls by nine item distances.
        if (vipMgr.CurVipLv == vipMgr.VipMaxLv)
        {
            centerVip--;
        }
        // Resetting first makes the move measured from the start position instead of adding to the
        // previous offset.
        uiScrollView.ResetPosition();
        uiScrollView.MoveRelative(new Vector3(-descItemMoveDistance*centerVip, 0f));
    }



    /// <summary>
    /// Compares children by their names parsed as integers, so every grid child must have a numeric
    /// name or Convert.ToInt32 throws FormatException.
    /// </summary>
    static int SortItem(Transform a, Transform b)
    {
        int aVipLv = System.Convert.ToInt32(a.name);
        int bVipLv = System.Convert.ToInt32(b.name);
        return aVipLv.CompareTo(bVipLv);
    }

    /// <summary>
    /// Close this panel.
    /// </summary>
    public void OnClose()
    {
        _openClosePanel.Close();
    }

    public void OpenChargePanel()
    {
        // This panel closes only when the recharge alert reports that it opened.
        if(AlertMgr.Instance.OpenRechargeSoul())
            OnClose();

    }

    /// <summary>
    /// Opens the vip gift panel.
    /// </summary>
    /// <param name="vipLv">Vip lv.</param>
    public void OpenVipGiftPanel(int vipLv)
    {
        // A level with no gift opens nothing; otherwise the level is passed as the gift panel's
        // open parameter.
        if (GameManager.Instance.VipMgr.CheckVipHasGift(vipLv))
        {
            vipGiftPanel.Open(false,vipLv);
        }
    }

    /// <summary>
    /// react for package state changed
    /// </summary>
    private void OnVipGiftsRefresh()
    {
        for (int i = 0; i < _descList.Count; i++)
        {
            _descList[i].UpdateVipGiftState();
        }

    }
    /// <summary>
    /// react for vip gift received
    /// </summary>
    /// <param name="vipLv">Vip lv.</param>
    private void OnReceiveVipGift(int vipLv)
    {
        for (int i = 0; i < _descList.Count; i++)
        {
            VipPrivilegeDescItem desItem = _descList[i];
            // Only the item for the received level updates its gift tags.
            if (desItem.VipLv == vipLv)
            {
                _descList[i].UpdateVipGiftState();
            }
        }
        // The open gift panel is refreshed only when it is showing the same level.
        if (vipGiftPanel.IsOpened&&_vipGiftPanel.VipLv==vipLv)
        {
            _vipGiftPanel.UpdateGiftState();
        }

        UIManager uiMgr = UIManager.Instance;
        if(uiMgr.OpenPanel(PanelType.RewardPanel))
        {
            // The RewardPanel component is looked up on the first received gift and then cached.
            // If it cannot be found, the method stops after the warning, with the reward panel
            // already opened.
            if(_rewardPanel== null)
            {
                OpenClosePanel rewardOpenClose =  uiMgr.GetPanel(PanelType.RewardPanel);
                if(rewardOpenClose!= null)
                {
                    _rewardPanel = rewardOpenClose.GetComponent<RewardPanel>();
                }
                if(_rewardPanel==null)
                {
                    if(Global.DEBUG)
                        Debug.LogWarning("RewardPanel is missing");
                    return;
                }
            }
            VipLevelConfig vipConfig = ConfigManager.Instance.VipLevelConfig.GetConfigById(vipLv);
            _rewardList.Clear();
            // Each configured gift becomes one RewardItem with the same id and count.
            for(int i=0;i<vipConfig.GiftItem.Length;i++)
            {
                Gift gift = vipConfig.GiftItem[i];
                RewardItem rewardItem;
                rewardItem = new RewardItem();
                rewardItem.itemId = gift.id;
                rewardItem.itemCount = gift.count;
                _rewardList.Add(rewardItem);
            }

            _rewardPanel.UpdateReward(_rewardList, null, null, false);

        }

    }
}
