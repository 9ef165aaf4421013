/*
 * Shows one modal alert whose layout is chosen from the alert type held by the AlertMgr singleton.
 * The layouts are a self-closing message, a one-button hint, a yes/no choice, a yes/no/cancel
 * choice, or a reward item list handed to a separate AlertItemMessage panel. Opening the
 * OpenClosePanel on this object runs OnPanelOpenStart, which hides every sub-panel and fills the
 * one that matches the type. Button clicks store an AlertClickType in _clickType and close the
 * panel, and when closing finishes that value is passed to AlertMgr.ExecuteCallback. The click
 * type must therefore be set before the close completes.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class AlertMessage : MonoBehaviour {

    public GameObject messagePanel;
    public UILabel labMessage;
    public UISprite backGround;
    public UISprite line_L;
    public UISprite line_R;
    public UISprite line_U;
    public UISprite line_D;
	public UISprite mask;

    public GameObject hintPanel;
    public UILabel labHint;
    public UIButton btnYesHint;
    public UILabel labYesHint;

    public GameObject choicePanel;
    public UILabel labChoice;
    public UIButton btnNoChoice;
    public UILabel labNoChoice;
    public UIButton btnYesChoice;
    public UILabel labYesChoice;

    public GameObject threeChoicePanel;
    public UILabel threelabChoice;
    public UIButton threebtnNoChoice;
    public UILabel threelabNoChoice;
    public UIButton threebtnYesChoice;
    public UILabel threelabYesChoice;
    public UIButton threebtnCancelChoice;
    public UILabel threelabCancelChoice;

    public OpenClosePanel alertItemPanel;

    #region Common

    /// <summary>
    /// Filled lazily from alertItemPanel the first time an item alert opens, then reused for later
    /// item alerts.
    /// </summary>
    AlertItemMessage _alertItemMessage;
    /// <summary>
    /// Pending auto-close timer for the simple message, or null when none is pending. It is
    /// cancelled on close start and on destroy so that OnTimeOut cannot fire afterwards.
    /// </summary>
    TimerEvent _timerEvent;
    OpenClosePanel _openClosePanel;
    /// <summary>
    /// Result reported to AlertMgr when closing finishes. The hint layout seeds it with Yes and the
    /// choice layouts seed it with Cancel, so a close without a button press reports that default.
    /// </summary>
    private AlertClickType _clickType;

	void Awake()
	{
        // Only these widgets are required. The three-choice widgets, alertItemPanel and the border
        // sprites are optional. If any required widget is missing, Awake returns before
        // subscribing to any event, so the alert never fills or reports a result.
        if (messagePanel == null || labMessage == null
            || hintPanel == null || labHint == null || btnYesHint == null || labYesHint == null
            || choicePanel == null || labChoice == null || btnNoChoice == null || labNoChoice == null || btnYesChoice == null || labYesChoice == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogErrorFormat("AlerMessage component not bind!");
            }

            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();

        // Open start fills the content, close start stops the timer, and close finish reports
        // _clickType, in that order.
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        _openClosePanel.OnCloseStartEvent += OnPanelCloseStart;
        _openClosePanel.OnCloseFinishedEvent += OnPanelCloseFinish;

        EventDelegate.Add(btnYesHint.onClick, OnYesClick);
        EventDelegate.Add(btnNoChoice.onClick, OnNoClick);
        EventDelegate.Add(btnYesChoice.onClick, OnYesClick);
        // The three-choice buttons are optional, so each is hooked only when it is bound.
        if (threebtnNoChoice != null)
        {
            EventDelegate.Add(threebtnNoChoice.onClick, OnNoClick);
        }
        if (threebtnYesChoice != null)
        {
            EventDelegate.Add(threebtnYesChoice.onClick, OnYesClick);
        }
        if (threebtnCancelChoice != null)
        {
            EventDelegate.Add(threebtnCancelChoice.onClick, OnCancelClick);
        }
	}

    void OnDestroy()
    {
        // Cancels the pending timer so its callback cannot run on a destroyed component.
        // TimerEventMgr may already be gone during teardown, so it is null-checked.
        TimerEventMgr timerMgr = Singleton<TimerEventMgr>.Instance;
        if (timerMgr != null && _timerEvent != null)
        {
            timerMgr.Cancel(_timerEvent);
            _timerEvent = null;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        AlertMgr alertMgr = Singleton<AlertMgr>.Instance;

        // Clears whatever the previous alert showed, including closing the item panel, before the
        // new layout is turned on.
        HideAllSubPanel();

        // Every type except the item list goes through SetPanelInfo. Cancel text is passed only
        // for the three-button type, and the other types get null for it.
        if (alertMgr.AlertPanelType != AlertType.ItemsYesOrNoMessage)
        {
            if (alertMgr.AlertPanelType == AlertType.YesOrNoOrCancelMessage)
            {
                SetPanelInfo(alertMgr.AlertPanelType, alertMgr.AlertTips, alertMgr.AlertYesBtnText, alertMgr.AlertNoBtnText, alertMgr.AlertCancelBtnText);
            }
            else
            {
                SetPanelInfo(alertMgr.AlertPanelType, alertMgr.AlertTips, alertMgr.AlertYesBtnText, alertMgr.AlertNoBtnText);
            }
        }
        //  觉得啥都加参数的话代码可读性降低很多,所以使用param(接收的参数例如背包里面的AlertType.ItemsYesOrNoMessage类型的弹窗是传过来的背包物品RewardItem类型的List)
        else
        {
            // Without an item panel, the item alert leaves every sub-panel hidden.
            if (alertItemPanel == null)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("not exist Alert Item Panel");
                }
                return;
            }
            if (_alertItemMessage == null)
            {
                _alertItemMessage = alertItemPanel.GetComponent<AlertItemMessage>();
            }
            // Expects the param to be the reward list. A param of another type throws
            // InvalidCastException here.
            List<RewardItem> rewardItemList = (List<RewardItem>)param;
            _alertItemMessage.UpdateItemYesOrNoPanel(alertMgr.AlertTips, alertMgr.AlertYesBtnText, alertMgr.AlertNoBtnText,rewardItemList);
            // Opened only after UpdateItemYesOrNoPanel has filled the item panel.
            alertItemPanel.Open();
        }
    }

    private void OnPanelCloseStart()
    {
        // Stops a pending timeout so OnNoClick cannot run again while the panel is already
        // closing.
        TimerEventMgr timerMgr = Singleton<TimerEventMgr>.Instance;
        if (timerMgr != null && _timerEvent != null)
        {
            timerMgr.Cancel(_timerEvent);
            _timerEvent = null;
        }
    }

    private void OnPanelCloseFinish()
    {
        Singleton<AlertMgr>.Instance.ExecuteCallback(_clickType);
    }

    #endregion

    #region Public

    private void SetPanelInfo(AlertType type, string tips,
        string yesText = null, string noText = null, string cancelText = null)
    {
        // ItemsYesOrNoMessage and any type not listed here match no case and leave all sub-panels
        // hidden.
        switch (type)
        {
            case AlertType.SimpleMessage:
                UpdateSimplePanel(tips);
                break;
            case AlertType.YesMessage:
                UpdateYesPanel(tips, yesText);
                break;
            case AlertType.YesOrNoMessage:
                UpdateYesOrNoPanel(tips, yesText, noText);
                break;
            case AlertType.YesOrNoOrCancelMessage:
                UpdateYesOrNoOrCancelPanel(tips, yesText, noText, cancelText);
                break;
           
        }
    }
    #endregion 

    #region 积分抽奖使用调整alert框的代码
    /// <summary>
    /// Grows the yes/no frame evenly up and down when the label is taller than 64. For example, a
    /// label height of 100 gives height 18: the background becomes 268, the buttons sit at y -88,
    /// the mask at 86, the top and bottom lines at 128 and -128, and the side lines at 236. Integer
    /// division means a height of 65 adds 0. Only backGround is checked for null.
    /// </summary>
    private void resizeYesOrNoPanelByText() {
        if (backGround == null) {return; }
        int height;
        if (labChoice.height > 64) {
            height = (labChoice.height - 64) / 2;

            // Half of the extra label height goes above the text and half below, so the frame
            // stays centred.
            backGround.height = 232 + 2 * height;
            btnYesChoice.transform.localPosition = new Vector3(90, -70 - height);
            btnNoChoice.transform.localPosition = new Vector3(-90, -70 - height);

			mask.transform.localPosition = new Vector3(0, 68 + height);
            line_U.transform.localPosition = new Vector3(0, 110 + height);
            line_D.transform.localPosition = new Vector3(0, -110 - height);
            line_L.height = (200 + 2 * height);
            line_R.height = (200 + 2 * height);
        }
        else {
            backGround.height = 232;
            btnYesChoice.transform.localPosition = new Vector3(90, -70);
            btnNoChoice.transform.localPosition = new Vector3(-90, -70);
            
			mask.transform.localPosition = new Vector3(0, 68);
            line_U.transform.localPosition = new Vector3(0, 110);
            line_D.transform.localPosition = new Vector3(0, -110 );
            line_L.height = 200;
            line_R.height = 200;
        }
    }
    #endregion



    #region Private
    private void HideAllSubPanel()
    {
        messagePanel.SetActive(false);
        hintPanel.SetActive(false);
        choicePanel.SetActive(false);
        if (threeChoicePanel != null)
        {
            threeChoicePanel.SetActive(false);
        }
        if (alertItemPanel != null)
        {
            alertItemPanel.Close();
        }
    }

    private void UpdateSimplePanel(string tips)
    {
        labMessage.text = tips;
        messagePanel.SetActive(true);

        // Cancels any running timer before adding a new one, so showing a simple message again
        // restarts the countdown instead of leaving two timers.
        TimerEventMgr timerMgr = Singleton<TimerEventMgr>.Instance;
        if (_timerEvent != null)
        {
            timerMgr.Cancel(_timerEvent);
            _timerEvent = null;
        }

        // After 3 units of unscaled time, which ignore Time.timeScale, OnTimeOut closes the
        // message.
        _timerEvent = timerMgr.Add(3, OnTimeOut, TimeType.Unscaled);
    }

    private void OnTimeOut()
    {
        TimerEventMgr timerMgr = Singleton<TimerEventMgr>.Instance;
        // Clears its own timer before closing so that OnPanelCloseStart finds nothing left to
        // cancel.
        timerMgr.Cancel(_timerEvent);
        _timerEvent = null;

        // No button click is in progress here, so UIButton.current is normally null and OnNoClick
        // records Cancel.
        OnNoClick();
    }

    private void UpdateYesPanel(string tips, string btnText)
    {
        labHint.text = tips;
        // Falls back to language string 2109 when no button text is given.
        labYesHint.text = btnText != null ? btnText : LanUtil.GetLanStr(2109);
        hintPanel.SetActive(true);

        _clickType = AlertClickType.Yes;
    }

    private void UpdateYesOrNoPanel(string tips, string yesText, string noText)
    {
        labChoice.text = tips;
        labYesChoice.text = yesText != null ? yesText : LanUtil.GetLanStr(2109);
        labNoChoice.text = noText != null ? noText : LanUtil.GetLanStr(2110);
        // Runs after the text is set so that labChoice.height reflects the new tips.
        resizeYesOrNoPanelByText();      
        choicePanel.SetActive(true);
        _clickType = AlertClickType.Cancel;
    }

    private void UpdateYesOrNoOrCancelPanel(string tips, string yesText, string noText, string cancelText)
    {
        threelabChoice.text = tips;
        threelabYesChoice.text = yesText != null ? yesText : LanUtil.GetLanStr(2109);
        threelabNoChoice.text = noText != null ? noText : LanUtil.GetLanStr(2110);
        // An absent cancel text falls back to the same string id, 2110, that the No button uses.
        threelabCancelChoice.text = cancelText != null ? cancelText : LanUtil.GetLanStr(2110);
        threeChoicePanel.SetActive(true);
        _clickType = AlertClickType.Cancel;
    }

    private void OnYesClick()
    {
        _clickType = AlertClickType.Yes;
        _openClosePanel.Close();
    }

    private void OnNoClick()
    {
        // In the three-button layout, No always reports No. Elsewhere, No is reported only when a
        // button triggered the call, and the timeout path reports Cancel.
        if (Singleton<AlertMgr>.Instance.AlertPanelType == AlertType.YesOrNoOrCancelMessage)
        {
            _clickType = AlertClickType.No;
        }
        else 
        {
            _clickType = UIButton.current != null ? AlertClickType.No : AlertClickType.Cancel;
        }
        _openClosePanel.Close();
    }

    private void OnCancelClick()
    {
        _clickType = AlertClickType.Cancel;
        _openClosePanel.Close();
    }

    #endregion
}
