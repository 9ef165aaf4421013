/*
 * Shows a connection-loss dialog driven by LoginManager events. OnNetDroped picks a panel type,
 * switches between the "connecting" view and the confirm-button view, and opens the panel.
 * OnFinishReconnect closes the panel on success, or falls back to the button view on failure. The
 * type is held in CurPanelType, whose setter refreshes the localized labels, so every type change
 * must go through the property. The confirm button either asks LoginManager to reconnect or only
 * closes the panel, depending on that type.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class ReconnectPanel : MonoBehaviour
{
    /// <summary>
    /// None is only the starting value; InitPanel and OnConfirmed do nothing for it.
    /// </summary>
    public enum ReconnectPanelType
    {
        None,
        Reconnect,
        Disconnect
    }

    public Transform connectingPanel;
    public Transform reconnectPanel;
    public UIButton confirmBtn;
    public UILabel confirmBtnLabel;
    public UILabel failMessageLabel;
    public UILabel connectingLabel;
    public bool alwaysShowConnectPanel;

    private OpenClosePanel _selfOpenClose;
    private bool _onlyShowNotice;
    /// <summary>
    /// Keeps the onlyShowNotice flag from the last drop, so a later failed reconnect can choose the
    /// same kind of panel.
    /// </summary>
    private ReconnectPanelType _curPanelType = ReconnectPanelType.None;
    private ReconnectPanelType CurPanelType
    {
        get { return _curPanelType; }
        // Assigning here also rewrites the labels, which keeps the state and the text in step.
        set
        {
            _curPanelType = value;
            InitPanel();
        }
    }

    void Awake()
    {
        // If a binding is missing, Awake stops before subscribing to anything, leaving
        // _selfOpenClose null.
        if (connectingPanel == null
            || reconnectPanel == null
            || confirmBtn == null
            || confirmBtnLabel == null
            || failMessageLabel == null
            || connectingLabel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Component not bind properly!");
            }
            return;
        }

        _selfOpenClose = GetComponent<OpenClosePanel>();
        _selfOpenClose.OnOpenStartEvent += OnPanelStartOpen;

        var loginMgr = Singleton<LoginManager>.Instance;
        loginMgr.OnNetDropedEvent += OnNetDroped;
        loginMgr.OnFinishReconnectEvent += OnFinishReconnect;

        EventDelegate.Add(confirmBtn.onClick, OnConfirmed);
        // Init runs after the subscriptions so that a reconnect already in progress when this
        // component wakes is still shown.
        Init();
    }

    void OnDestroy()
    {
        if (_selfOpenClose != null)
        {
            _selfOpenClose.OnOpenStartEvent -= OnPanelStartOpen;
        }

        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        if (loginMgr != null)
        {
            loginMgr.OnNetDropedEvent -= OnNetDroped;
            loginMgr.OnFinishReconnectEvent -= OnFinishReconnect;
        }
    }

    void Init()
    {
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        if (loginMgr.IsReconnecting)
        {
            // Treats an ongoing reconnect as an automatic drop, so the panel opens in Reconnect
            // mode with the connecting view visible.
            OnNetDroped(Singleton<UnityNetWork>.Instance.FailedToSendMessageCount > 0, true, false);
        }
    }

    /// <summary>
    /// 监听打开开始事件
    /// </summary>
    void OnPanelStartOpen(object param)
    {
    }
    void InitPanel()
    {
        switch (CurPanelType)
        {
            case ReconnectPanelType.Reconnect:
                confirmBtnLabel.text = LanUtil.GetLanStr(5606);
                failMessageLabel.text = LanUtil.GetLanStr(5607);
                connectingLabel.text = LanUtil.GetLanStr(5617);
                break;
            case ReconnectPanelType.Disconnect:
                confirmBtnLabel.text = LanUtil.GetLanStr(5612);
                failMessageLabel.text = LanUtil.GetLanStr(5613);
                connectingLabel.text = LanUtil.GetLanStr(5617);
                break;
        }
    }

    void OnConfirmed()
    {
        switch (CurPanelType)
        {
            case ReconnectPanelType.Reconnect:
                Reconnect();
                break;
            case ReconnectPanelType.Disconnect:
                // In Disconnect mode, confirming only dismisses the panel and no reconnect is
                // attempted.
                _selfOpenClose.Close(false);
                break;
        }
    }

    void OnNetDroped(bool hasFailedToSendMsg, bool isAutoReconnect, bool onlyShowNotice)
    {
        _onlyShowNotice = onlyShowNotice;
        // Disconnect is chosen only for a manual notice. For example, isAutoReconnect=false with
        // onlyShowNotice=true gives Disconnect, while isAutoReconnect=true gives Reconnect
        // whatever the notice flag is.
        CurPanelType = !isAutoReconnect && _onlyShowNotice ? ReconnectPanelType.Disconnect : ReconnectPanelType.Reconnect;
        // During an automatic reconnect the connecting view is shown; otherwise the button view
        // waits for the player.
        UpdatePanel(isAutoReconnect);
        _selfOpenClose.Open(false, null, null);
    }

    // 显示"重连中"或confirmBtn
    void UpdatePanel(bool isConnecting)
    {
        connectingPanel.gameObject.SetActive(isConnecting);
        reconnectPanel.gameObject.SetActive(!isConnecting);
    }

    void OnFinishReconnect(bool isSuccess)
    {
        // 如果panel未打开,则直接返回
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        if (isSuccess)
        {
            _selfOpenClose.Close(false);
        }
        else
        {
            // On failure the auto flag no longer matters: a notice-only drop becomes Disconnect,
            // and any other drop becomes Reconnect so the player can retry by hand.
            CurPanelType = _onlyShowNotice ? ReconnectPanelType.Disconnect : ReconnectPanelType.Reconnect;
            UpdatePanel(false);
        }
    }

    void Reconnect()
    {
        // The result of the attempt comes back through OnFinishReconnectEvent into
        // OnFinishReconnect.
        Singleton<LoginManager>.Instance.Reconnect();
    }
}
