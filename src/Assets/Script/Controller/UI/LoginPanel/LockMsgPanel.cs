/*
 * Shows a blocking panel while the network layer reports a message lock. A Lock status opens the
 * panel and any other status closes it. Each time the panel starts opening, the notice is hidden
 * and a timer reveals it after delayShowNotice seconds, so a short lock can end before the notice
 * ever appears.
 */
using UnityEngine;

public class LockMsgPanel : MonoBehaviour
{
    public GameObject msgNotice;
    public float delayShowNotice;
    private OpenClosePanel _openClose;
    private TimerEvent _timer;

    private void Awake()
    {
        if (msgNotice == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("LockMsgPanel bind error");
            }
            return;
        }
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;
        msgNotice.gameObject.SetActive(false);
        Singleton<UnityNetWork>.Instance.OnLockMsgStatusChangeEvent += OnLockMsgStatusChange;
    }

    private void OnDestroy()
    {
        UnityNetWork unityNetWork = Singleton<UnityNetWork>.Instance;
        if (unityNetWork != null)
        {
            unityNetWork.OnLockMsgStatusChangeEvent -= OnLockMsgStatusChange;
        }
    }

    private void OnOpenStart(object param)
    {
        msgNotice.gameObject.SetActive(false);
        // The pending timer is cancelled first so that a reopen does not leave two timers that
        // would both call ShowNotice.
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
        // Unscaled time keeps the delay running even when Time.timeScale is zero or changed.
        _timer = Singleton<TimerEventMgr>.Instance.Add(delayShowNotice, ShowNotice, TimeType.Unscaled);
    }

    private void ShowNotice()
    {
        _timer = null;
        msgNotice.gameObject.SetActive(true);
    }

    private void OnLockMsgStatusChange(LockMsgStatus status)
    {
        switch (status)
        {
            case LockMsgStatus.Lock:
                if (!_openClose.IsOpened)
                {
                    _openClose.Open(false);
                }
                break;

            default:
                if (_openClose.IsOpened)
                {
                    _openClose.Close(false);
                }
                break;
        }
    }
}
