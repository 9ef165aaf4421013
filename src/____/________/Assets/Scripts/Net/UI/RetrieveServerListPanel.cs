/*
 * Shows a blocking panel while LoginManager has no server list and retries the download in bursts.
 * Pressing the button sets a retry budget and requests the list. Each OnServerListChangeEvent that
 * still finds the list empty schedules another request on an unscaled timer until the budget is
 * used up, and then shows the button again. A non-empty list closes the panel.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class RetrieveServerListPanel : MonoBehaviour {
    public Transform connectingPanel;
    public Transform reconnectPanel;
    public UIButton confirmBtn;
    public UILabel confirmBtnLabel;
    public UILabel failMessageLabel;
    public UILabel connectingLabel;
    /// <summary>
    /// Number of requests made per button press, counting the first one.
    /// </summary>
    public int maxRetryCount = 3;
    /// <summary>
    /// Minimum seconds between the starts of two requests, measured in unscaled time.
    /// </summary>
    public int reconnectRetryDelay = 1;

    private OpenClosePanel _selfOpenClose;
    private int _triedCount;
    private TimerEvent _timerEvent;
    private float _lastTriedTime;

    void Awake()
    {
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

        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        loginMgr.OnServerListChangeEvent += OnServerListChanged;

        EventDelegate.Add(confirmBtn.onClick, OnConfirmed);
        Init();
    }

    void OnDestroy()
    {
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        if (loginMgr != null)
        {
            loginMgr.OnServerListChangeEvent -= OnServerListChanged;
        }
    }

    void Init()
    {
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        List<ServerGroupInfo> serverList = loginMgr.ServerList;
        // Opens the panel at startup only when the list is empty and no download is running; a
        // running download raises the change event itself.
        if (serverList.Count == 0 && !loginMgr.IsDownloadingServerList)
        {
            OnServerListChanged();
        }
    }

    void InitPanel()
    {
        confirmBtnLabel.text = LanUtil.GetLanStr(5608);
        failMessageLabel.text = LanUtil.GetLanStr(5609);
        connectingLabel.text = LanUtil.GetLanStr(5618);
    }

    void OnConfirmed()
    {
        OnGetServerListClick();
    }

    void OnServerListChanged()
    {
        List<ServerGroupInfo> serverList = Singleton<LoginManager>.Instance.ServerList;
        if (serverList.Count == 0)
        {
            InitPanel();
            _selfOpenClose.Open(false, null, null);
            // Retries remain. For example, with maxRetryCount 3 the click leaves 2, so two more
            // requests follow empty results, three in all, before the button view returns.
            if (_triedCount > 0)
            {
                // Cancelling any pending timer first keeps at most one retry scheduled.
                if (_timerEvent != null)
                {
                    Singleton<TimerEventMgr>.Instance.Cancel(_timerEvent);
                    _timerEvent = null;
                }
                // Waits only for the rest of the delay. If the last try was at 10.0, it is now
                // 10.3 and the delay is 1, the gap is 0.7 s; if the time is already past 11.0, the
                // result clamps to 0.
                float timeGap = Mathf.Max(reconnectRetryDelay - (Time.unscaledTime - _lastTriedTime), 0f);
                _timerEvent = Singleton<TimerEventMgr>.Instance.Add(timeGap, RequestGameServerList, TimeType.Unscaled);
            }
            else
            {
                // The budget is spent or was never started, so show the retry button.
                reconnectPanel.gameObject.SetActive(true);
                connectingPanel.gameObject.SetActive(false);
            }
        }
        else
        {
            _selfOpenClose.Close(false);
        }
    }

    void OnGetServerListClick()
    {
        connectingPanel.gameObject.SetActive(true);
        reconnectPanel.gameObject.SetActive(false);

        _triedCount = maxRetryCount;
        RequestGameServerList();
    }

    void RequestGameServerList()
    {
        // Cleared because the timer that called this has already fired, and a later schedule must
        // not cancel it.
        _timerEvent = null;
        // Decremented before requesting, so a budget of 3 gives requests at counts 2, 1 and 0.
        --_triedCount;
        _lastTriedTime = Time.unscaledTime;
        Singleton<LoginManager>.Instance.GetServerList();
    } 
}
