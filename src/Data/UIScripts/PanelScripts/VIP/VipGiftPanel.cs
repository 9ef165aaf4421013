/*
 * Each open passes a VIP level: the panel stores it, formats it into the title and refreshes the
 * claim state from VipMgr. The claim button sends the request for the stored level.
 * UpdateGiftState reads VipMgr fresh on every call, so the claimed tag and the button change only
 * when it runs again.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// VIP 礼包面板：VipPanel 以 VIP 等级打开，显示该等级的礼包，达到该等级且未领取时可领取(每级一次)
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class VipGiftPanel : MonoBehaviour
{
    public UILabel vipLvLab;
    public UIButton btnGet;
    public GameObject gettedTagObj;

    private int _vipLv;
    private OpenClosePanel _openClosePanel;

    public int VipLv
    {
        get { return _vipLv; }
    }

    void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        EventDelegate.Add(btnGet.onClick, OnGetGift);
    }

    void OnOpenStart(object param)
    {
        // The open parameter must be a boxed int; any other type makes this cast throw.
        _vipLv = (int)param;
        vipLvLab.text = string.Format(LanUtil.GetLanStr(6521), _vipLv);
        UpdateGiftState();
    }

    public void UpdateGiftState()
    {
        VipMgr vipMgr = GameManager.Instance.VipMgr;
        bool isGetted = vipMgr.CheckVipGiftGetted(_vipLv);
        gettedTagObj.SetActive(isGetted);
        // Claiming is enabled only when the gift is unclaimed and the current VIP level has
        // reached this one. For example, current level 3 on a level-5 panel stays disabled, and
        // current level 5 with an unclaimed gift is enabled.
        btnGet.isEnabled = !isGetted && vipMgr.CurVipLv >= _vipLv;
    }

    public void OnGetGift()
    {
        GameManager.Instance.VipMgr.ReqReceiveVipGift(_vipLv);
    }

    public void OnClose()
    {
        _openClosePanel.Close();
    }
}
