/*
 * Shows a notice when AntiCheatManager reports a detection of type up to MemoryCheat. On open, the
 * confirm button is disabled, and a timer's Tick enables it only after forbidTime seconds of
 * unscaled time have passed since the last detection. A new detection while the panel is open
 * pushes that time forward again. Closing cancels the timer.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class CheatDetectedPanel : MonoBehaviour
{
    public UIButton confirmButton;
    /// <summary>
    /// Seconds the confirm button stays locked after the latest detection.
    /// </summary>
    public float forbidTime = 30f;

    private OpenClosePanel _openClosePanel;
    private float _lastCheatDetectedTime = 0;
    private TimerEvent _timer = null;

    private void Awake()
    {
        if (confirmButton == null)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning("CheatDetectedPanel not bind properly!");
            }
            // Without the button, Awake returns before any event is hooked, so the panel never
            // reacts to detections.
            return;
        }

        _openClosePanel = gameObject.GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenPanel;
        _openClosePanel.OnCloseStartEvent += OnClosePanel;
        EventDelegate.Add(confirmButton.onClick, OnConfirm);

        Singleton<AntiCheatManager>.Instance.CheatDetectedEvent += OnCheatDetected;
    }

    private void OnDestroy()
    {
        AntiCheatManager mgr = Singleton<AntiCheatManager>.Instance;
        if (mgr != null)
        {
            mgr.CheatDetectedEvent -= OnCheatDetected;
        }
    }

    private void OnOpenPanel(object param)
    {
        confirmButton.isEnabled = false;
        // The timer is kept so OnClosePanel can cancel it.
        _timer = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1f, TimeType.Unscaled);
    }

    private void OnClosePanel()
    {
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
    }

    private void Tick()
    {
        // For example, a detection at unscaled time 100 with forbidTime 30 enables the button once
        // unscaledTime passes 130.
        if (Time.unscaledTime - _lastCheatDetectedTime > forbidTime)
        {
            confirmButton.isEnabled = true;
        }
    }

    private void OnCheatDetected(CheatType cheatType)
    {
        // Relies on enum order: any cheat type declared after MemoryCheat is ignored here.
        if(cheatType > CheatType.MemoryCheat){
            return;
        }

        _lastCheatDetectedTime = Time.unscaledTime;
        _openClosePanel.Open();
    }

    private void OnConfirm()
    {
        _openClosePanel.Close();
    }
}
