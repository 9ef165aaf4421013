/*
 * Controls the screen-recording button. It hides the whole object on enable when ScreenRecordMgr
 * reports recording disabled, and it toggles recording on click. It also mirrors the recorder's
 * state by showing either the recording or the stopRecord object.
 */
using UnityEngine;

public class ScreenRecord : MonoBehaviour
{
    public UIButton btnRecord;
    public UIButton btnWeRecPlugin;
    public GameObject recording;
    public GameObject stopRecord;

	private void Awake()
    {
        // This subscription lasts from Awake to OnDestroy, not enable to disable, so state changes
        // are tracked even while the object is inactive.
        WeRecHelper.getRecorder().RecordingStateChangedEvent += OnRecordingStateChanged;
        if (btnRecord != null)
        {
            EventDelegate.Add(btnRecord.onClick, OnRecording);
        }
        
        if(btnWeRecPlugin != null)
        {
            EventDelegate.Add(btnWeRecPlugin.onClick, OnWeRecPlugin);
        }
    }

    private void OnDestroy()
    {
        WeRecHelper.getRecorder().RecordingStateChangedEvent -= OnRecordingStateChanged;
    }

    private void OnEnable()
    {
        // Calling SetActive(false) from inside OnEnable turns the button off again whenever
        // recording is disabled. The state refresh that follows keeps the indicators correct
        // whenever the object is shown.
        gameObject.SetActive(Singleton<ScreenRecordMgr>.Instance.IsEnabled);
        UpdateRecordingState(WeRecHelper.isRecording());
    }

    private void OnRecordingStateChanged(bool isRecording)
    {
        UpdateRecordingState(isRecording);
    }

    /// <summary>
    /// The two indicators always show opposite states; either may be unbound.
    /// </summary>
    private void UpdateRecordingState(bool isRecording)
    {
        if(recording != null)
        {
            recording.SetActive(isRecording);
        }

        if (stopRecord != null)
        {
            stopRecord.SetActive(!isRecording);
        }
    }

    /// <summary>
    /// Decides whether to start or stop from the recorder's current state, not from a local flag.
    /// </summary>
    private void OnRecording()
    {
        ScreenRecordMgr _recordMgr = Singleton<ScreenRecordMgr>.Instance;
        if (WeRecHelper.isRecording())
        {
            _recordMgr.StopRecording();
        }
        else
        {
            _recordMgr.StartRecording();
        }
    }

    private void OnWeRecPlugin()
    {
        Singleton<ScreenRecordMgr>.Instance.StartWeRecPlugin();
    }
}
