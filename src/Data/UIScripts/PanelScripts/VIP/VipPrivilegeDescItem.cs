using UnityEngine;

/// <summary>
/// User interface: vip descs
/// </summary>
public class VipPrivilegeDescItem : MonoBehaviour
{
    public UILabel vipLvLab;
    public UITextList vipDescTextList;

    public GameObject vipHasGiftTagObj;
    public GameObject newVipGiftTagObj;

    public GameObject vipGiftGettedTagObj;
    public VipPanel vipPanel;
    public GameObject curVipTag;

    private int _vipLv;

    void Awake()
    {
        if (vipLvLab == null || vipDescTextList == null || curVipTag == null || vipHasGiftTagObj == null ||
            newVipGiftTagObj == null || vipGiftGettedTagObj == null || vipPanel == null)
        {
            if (Global.DEBUG) Debug.LogWarning("VipPrivilegeDescItem bind error");
            return;
        }

    }

    public void InitVipDescInfo(int vipLv)
    {
        _vipLv = vipLv;
        VipLevelConfig vipConfig = ConfigManager.Instance.VipLevelConfig.GetConfigById(vipLv);
        vipLvLab.text = string.Format(LanUtil.GetLanStr(6521), vipLv);
        //multi-lan
        string[] desc = LanUtil.GetLanStr(vipConfig.DescText).Split('\n');;
        for(int i=0;i<desc.Length;i++)
        {
            vipDescTextList.Add(desc[i]);
        }

    }

    public void SetVipStatus(int curVip)
    {
        vipDescTextList.textLabel.color = ColorConfig.Instance.GetColor(_vipLv <= curVip? 56:57); 
        curVipTag.SetActive(curVip == _vipLv);
        //There is a defect in Panel about offset, so reset when Add lines after the NGUITextList initilized and maybe root object confused them
        UIScrollBar scrollBorad = vipDescTextList.scrollBar as UIScrollBar;
        scrollBorad.value = 0.0f;
        scrollBorad.gameObject.SetActive(!(scrollBorad.barSize==1) );

    }
    /// <summary>
    /// Updates the state of the vip gift.
    /// </summary>
    public void UpdateVipGiftState()
    {
        VipMgr vipMgr = GameManager.Instance.VipMgr;
        
        if(!vipMgr.CheckVipHasGift(_vipLv))
        {
            vipHasGiftTagObj.SetActive(false);
            return;
        }
        vipHasGiftTagObj.SetActive(true);
        bool isGetted = vipMgr.CheckVipGiftGetted(_vipLv);
        vipGiftGettedTagObj.SetActive(isGetted);
        newVipGiftTagObj.SetActive(!isGetted && !(vipMgr.CurVipLv < _vipLv));
        
    }

    /// <summary>
    /// Opens the vip gift panel.
    /// </summary>
    public void OpenVipGiftPanel()
    {
        vipPanel.OpenVipGiftPanel(_vipLv);

    }
    public int VipLv
    {
        get { return _vipLv; }
    }
}
