/*
 * Holds the state of the single alert dialog. Callers pick an overload, and the manager records
 * the type, text, button labels and callback. It then opens the AlertMessage panel, which can read
 * these values through the read-only properties. A panel that is already open is closed first, so
 * a new alert replaces the old one. ExecuteCallback delivers the click to the stored callback once
 * and clears it. Shortcuts prompt for recharge or exchange and open those panels after checking
 * they are available.
 */
#region using

using System.Collections.Generic;
using UnityEngine;

#endregion

public class AlertMgr : Singleton<AlertMgr>
{
    private AlertType _alertPanelType;
    private string _alertTips;
    private string _alertYesBtnText;
    private string _alertNoBtnText;
    private string _alertCancelBtnText;

    private Callback<bool> _callbackFunc;
    private Callback<AlertClickType> _threeCallbackFunc;
    /// <summary>
    /// When true, a Cancel click reaches the callback as false; when false, the click is dropped
    /// without calling it.
    /// </summary>
    private bool _cancelAsNo;

    public AlertType AlertPanelType
    {
        get { return _alertPanelType; }
    }

    public string AlertTips
    {
        get { return _alertTips; }
    }

    public string AlertYesBtnText
    {
        get { return _alertYesBtnText; }
    }

    public string AlertNoBtnText
    {
        get { return _alertNoBtnText; }
    }

    public string AlertCancelBtnText
    {
        get { return _alertCancelBtnText; }
    }

    /// <summary>
    /// blankValid is stored as the cancelAsNo flag.
    /// </summary>
    public void OpenYesOrNoPanel(string tips, List<RewardItem> needItems, Callback<bool> callback = null, string btnYesText = null, string btnNoText = null,
        bool blankValid = true)
    {
        OpenAlertPanel(AlertType.ItemsYesOrNoMessage, callback, tips, btnYesText, btnNoText, blankValid, needItems);
    }

    public void OpenYesOrNoPanel(string tips, Callback<bool> callback = null, string btnYesText = null, string btnNoText = null, bool blankValid = true)
    {
        OpenAlertPanel(AlertType.YesOrNoMessage, callback, tips, btnYesText, btnNoText, blankValid);
    }

    public void OpenYesPanel(string tips, Callback<bool> callback, string btnYesText = null)
    {
        OpenAlertPanel(AlertType.YesMessage, callback, tips, btnYesText, null, true);
    }

    /// <summary>
    /// No callback is stored, so a click here calls nothing.
    /// </summary>
    public void OpenYesPanel(string tips, string btnYesText = null)
    {
        OpenAlertPanel(AlertType.YesMessage, null, tips, btnYesText, null, true);
    }

    public void OpenSimpleTips(string tips, string btnText = null)
    {
        OpenAlertPanel(AlertType.SimpleMessage, null, tips, btnText, null, true);
    }

    public void OpenYesNoCancelPanel(string tips, string btnYesText, string btnNoText, string btnCancelText, Callback<AlertClickType> callback)
    {
        OpenAlertPanel(AlertType.YesOrNoOrCancelMessage, callback, tips, btnYesText, btnNoText, btnCancelText);
    }

    /// <summary>
    /// Two-button path: it sets _callbackFunc and leaves _threeCallbackFunc and the cancel label as
    /// they were. needItems goes to the panel as its open parameter.
    /// </summary>
    public void OpenAlertPanel(AlertType type, Callback<bool> callback, string tips, string btnYesText, string btnNoText, bool cancelAsNo, List<RewardItem> needItems = null)
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        if (uiMgr.IsPanelOpend(PanelType.AlertMessage))
        {
            uiMgr.ClosePanel(PanelType.AlertMessage, true);
        }
        _alertPanelType = type;
        _alertTips = tips;
        _alertYesBtnText = btnYesText;
        _alertNoBtnText = btnNoText;
        _cancelAsNo = cancelAsNo;
        _callbackFunc = callback;
        uiMgr.OpenPanel(PanelType.AlertMessage, param: needItems);
    }

    /// <summary>
    /// Three-button path: the AlertClickType reaches the callback unchanged, so cancelAsNo is
    /// unused and set to false.
    /// </summary>
    public void OpenAlertPanel(AlertType type, Callback<AlertClickType> callback, string tips, string btnYesText, string btnNoText, string btnCancelText)
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        if (uiMgr.IsPanelOpend(PanelType.AlertMessage))
        {
            uiMgr.ClosePanel(PanelType.AlertMessage, true);
        }
        _alertPanelType = type;
        _alertTips = tips;
        _alertYesBtnText = btnYesText;
        _alertNoBtnText = btnNoText;
        _alertCancelBtnText = btnCancelText;
        _cancelAsNo = false;
        _threeCallbackFunc = callback;
        uiMgr.OpenPanel(PanelType.AlertMessage);
    }

    /// <summary>
    /// Picks the callback by the type of the current alert. Each callback is cleared before it
    /// runs, so a callback that opens a new alert keeps the newly stored one. Example: with
    /// cancelAsNo true, Yes gives true, and No and Cancel give false. With it false, Cancel clears
    /// the callback and calls nothing.
    /// </summary>
    public void ExecuteCallback(AlertClickType type)
    {
        if (Singleton<AlertMgr>.Instance.AlertPanelType == AlertType.YesOrNoOrCancelMessage)
        {
            if (_threeCallbackFunc != null)
            {
                Callback<AlertClickType> callbackFunc = _threeCallbackFunc;
                _threeCallbackFunc = null;
                callbackFunc(type);
            }
        }
        else
        {
            if (_callbackFunc != null)
            {
                if (!_cancelAsNo && type == AlertClickType.Cancel)
                {
                    _callbackFunc = null;
                    return;
                }
                Callback<bool> callbackFunc = _callbackFunc;
                _callbackFunc = null;
                callbackFunc(type == AlertClickType.Yes);
            }
        }
    }

    public void NoticeRechargeSoul()
    {
        OpenYesOrNoPanel(LanUtil.GetLanStr(2103), OpenRechargeSoulCallBack, LanUtil.GetLanStr(2104));
    }

    private void OpenRechargeSoulCallBack(bool yesOrNo)
    {
        if (yesOrNo)
        {
            OpenRechargeSoul();
        }
    }

    /// <summary>
    /// Returns false and shows a tip when recharge is closed; otherwise it returns what OpenPanel
    /// reports. commodityId and isCamp reach the panel inside a Recharge object.
    /// </summary>
    public bool  OpenRechargeSoul(int commodityId = 0, bool isCamp = false)
    {
        bool isOpend = true;
        bool isOpen = Singleton<GameManager>.Instance.RechargeMgr.IsOpen;
        if (isOpen)
        {
            Recharge recharge = new Recharge();
            recharge.CommodityId = commodityId;
            recharge.IsCamp = isCamp;
            isOpend = Singleton<UIManager>.Instance.OpenPanel(PanelType.ReChargeSoulPanel, param: recharge);
        }
        else
        {
            isOpend = false;
            OpenSimpleTips(LanUtil.GetLanStr(2111));
        }

        return isOpend;
    }

    public void NoticeExchangeGold()
    {
        OpenYesOrNoPanel(LanUtil.GetLanStr(2101), OnExchangeGold, LanUtil.GetLanStr(2102));
    }

    private void OnExchangeGold(bool yesOrNo)
    {
        if (yesOrNo)
        {
            OpenExchangePanel(ExchangeType.ExchangeGold);
        }
    }

    /// <summary>
    /// Opens the exchange panel only for players who meet ExchangeMgr's level requirement;
    /// otherwise it shows a tip and returns false.
    /// </summary>
    public bool OpenExchangePanel(ExchangeType type)
    {
        bool isopen = true;
        bool isMeetLevel = ExchangeMgr.IsMeetRequiredLevel();
        if (isMeetLevel)
        {
            isopen = Singleton<UIManager>.Instance.OpenPanel(PanelType.ExchangePanel, param: type);
        }
        else
        {
            isopen = false;
            OpenSimpleTips(LanUtil.GetLanStr(2318));
        }

        return isopen;
    }

    public void NoticeExchangeHealth()
    {
        OpenYesOrNoPanel(LanUtil.GetLanStr(2107), OnExchangeHealth, LanUtil.GetLanStr(2108));
    }

    private void OnExchangeHealth(bool yesOrNo)
    {
        if (yesOrNo)
        {
            OpenExchangePanel(ExchangeType.ExchangePower);
        }
    }
}

/// <summary>
/// Plain parameter holder passed to the recharge panel when it opens.
/// </summary>
public class Recharge
{
    private int _commodityId;
    private bool _isCamp;


    public int CommodityId
    {
        get { return _commodityId; }
        set { _commodityId = value; }
    }
    public bool IsCamp
    {
        get { return _isCamp; }
        set { _isCamp = value; }
    }
}
