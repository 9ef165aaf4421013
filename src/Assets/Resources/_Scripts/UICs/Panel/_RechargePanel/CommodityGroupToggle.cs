/*
 * One tab for a recharge commodity group: it stores the group's type id, shows the group's
 * localized name from RechargeMgr settings, and tells RechargePanel to switch groups when it is
 * toggled on.
 */
using UnityEngine;


public class CommodityGroupToggle : MonoBehaviour
{
    public UIToggle groupToggle;
    public UILabel groupNameLab;

    public RechargePanel rechargePanel;

    private int _commodityTypeId;

    void Awake()
    {
        EventDelegate.Add(groupToggle.onChange, OnChangeToggle);

    }

    /// <summary>
    /// Call this before the toggle can be selected, because the id is set here.
    /// </summary>
    public void SetCommodityGroupInfo(int type)
    {
        _commodityTypeId = type;
        var info = RechargeMgr.GetRechargeCommoditySetting(_commodityTypeId);
        groupNameLab.text = LanUtil.GetLanStr(info.StringID);
    }

    private void OnChangeToggle()
    {
        // Reacts only to the toggle turning on, not off.
        if (UIToggle.current.value)
        {
           rechargePanel.UpdateGroupToggle(_commodityTypeId);
        }
    }

    public int GetInitType()
    {
        return _commodityTypeId;
    }
    public void EnableSelect()
    {
        groupToggle.value = true;
    }

    public int GetCommodityTypeId() 
    {
        return _commodityTypeId;
    }
}
