/*
 * One give-bag slot: SetGangBag stores a bag type and shows its discounted cost, then refreshes
 * the remaining-count hint and the VIP gate. The slot also listens for GangBagMgr
 * send-availability and VIP privilege changes to redo those two parts. Clicking send either shows
 * an already-sent tip or opens the detail panel with the bag type as its open parameter.
 */
using UnityEngine;

public class GiveGangBagInstance : MonoBehaviour 
{
	#region public members
    public UILabel vipLabel;
    public UILabel costLabel;
    public UIButton sendBtn;
    public GameObject alreadySendHint;

    public OpenClosePanel giveBagDetailPanel;

    public GameObject money;
    public GameObject vipCondition;
    public GameObject buyTimesObj;
    public UILabel buyTimesLab;
	#endregion
    #region private members
    int _bagType;

    /// <summary>
    /// True when no give info exists or LastNum is 0 or less; it blocks opening the detail panel.
    /// </summary>
    bool _hasSendGangBag;
    #endregion

	#region mono
	void Awake ()
    {
        if (costLabel == null
            || sendBtn == null
            || giveBagDetailPanel == null
            || alreadySendHint == null
            || money == null
            || vipCondition == null
            || vipLabel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;

        GangBagMgr gangBagMgr = gameMgr.GangMgr.GangBagMgr;
        gangBagMgr.OnCanSendGangBagChanged += UpdateSendHint;
        
        gameMgr.VipMgr.OnVipPrivilegeChangeEvent += UpdateVipLimit;

        EventDelegate.Add(sendBtn.onClick, GiveGangBag);

	}

    void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            GangBagMgr gangBagMgr = gameMgr.GangMgr.GangBagMgr;
            gangBagMgr.OnCanSendGangBagChanged -= UpdateSendHint;

            gameMgr.VipMgr.OnVipPrivilegeChangeEvent -= UpdateVipLimit;
        }
    }
    #endregion
    #region public
    public void SetGangBag(int type)
    {
        _bagType = type;
        GangBagConfig config = Singleton<ConfigManager>.Instance.GangBagConfig.GetConfigById(_bagType);
        if (config == null)
        {
            return;
        }

        GangBagMgr gangBagMgr = Singleton<GameManager>.Instance.GangMgr.GangBagMgr;
        // Cost is only computed here; GangBagPanel calls SetGangBag again on discount changes to
        // refresh it.
        costLabel.text = string.Format(LanUtil.GetLanStr(4680), 
										MathUtil.RoundToInt(config.SoulCost * gangBagMgr.DiscountNum));
        UpdateSendHint();
        UpdateVipLimit();
    }
    #endregion

    #region private
    private void UpdateSendHint()
    {
        GangBagMgr gangBagMgr = Singleton<GameManager>.Instance.GangMgr.GangBagMgr;
        GangBagGiveInfo giveInfo = gangBagMgr.GetGangBagGiveInfo(_bagType);
        // Example: LastNum 2 shows the count and hides the sent hint; LastNum 0 or a null info
        // hides the count and shows the hint.
        if (giveInfo != null && giveInfo.LastNum > 0)
        {
            buyTimesObj.gameObject.SetActive(true);
            buyTimesLab.text = string.Format(LanUtil.GetLanStr(4852), giveInfo.LastNum);
            alreadySendHint.SetActive(false);

            _hasSendGangBag = false;
        }
        else
        {
            buyTimesObj.gameObject.SetActive(false);
            alreadySendHint.SetActive(true);

            _hasSendGangBag = true;
        }
    }

    private void UpdateVipLimit()
    {
        // Inactive slots skip the VIP refresh entirely.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // Meeting the VIP level shows the cost; otherwise the required level is shown in its
        // place.
        if (GangBagMgr.CheckGangBagVipLv(_bagType))
        {
            money.SetActive(true);
            vipCondition.SetActive(false);
        }
        else
        {
            money.SetActive(false);
            vipCondition.SetActive(true);

            int vipLv = GangBagMgr.GetGangBagVipLv(_bagType);
            vipLabel.text = string.Format(LanUtil.GetLanStr(4848), vipLv);
        }
    }

    private void GiveGangBag()
    {
        if (_hasSendGangBag)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4835), null);
            return;
        }

        // The int bag type becomes the detail panel's open parameter, which that panel unboxes as
        // int.
        giveBagDetailPanel.Open(false, _bagType, null);
    }
    #endregion
}
