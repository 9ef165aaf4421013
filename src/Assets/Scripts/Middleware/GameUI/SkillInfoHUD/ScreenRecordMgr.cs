/*
 * Wraps the WeRec helper calls. IsEnabled starts false and changes only through the support-check
 * callbacks, which reach this object because Awake passes it as the listener. Only onSupportDevice
 * turns it on. Failed starts, stops and checks are logged only in debug builds.
 */
using UnityEngine;
using WeRec;

/// <summary>
/// 录屏(WeRec 插件)：设备支持录屏时才开放(IsEnabled)，开始/停止录制，打开插件的视频页面。
/// </summary>
public class ScreenRecordMgr : Singleton<ScreenRecordMgr>, WeRecSupportListener
{
    private bool _isEnabled;

    public bool IsEnabled
    {
        get { return _isEnabled; }
    }

    protected override void Awake()
    {
        base.Awake();
        WeRecHelper.checkSupport(this);
    }

    public void StartRecording()
    {
        StartRecordResult result = WeRecHelper.startRecording();
        if (result != StartRecordResult.Success && Global.DEBUG)
        {
            Debug.LogWarning("Start recording failed: " + result);
        }
    }

    public void StopRecording()
    {
        // When nothing is recording, the stop call returns without touching the plugin.
        if (!WeRecHelper.isRecording())
        {
            return;
        }
        StopRecordResult result = WeRecHelper.stopRecording();
        if (result != StopRecordResult.Success && Global.DEBUG)
        {
            Debug.LogWarning("Stop recording failed: " + result);
        }
    }

    public void StartWeRecPlugin()
    {
        WeRecHelper.startPlugin();
    }

    public void onSupportDevice()
    {
        _isEnabled = true;
    }

    public void onNonSupportDevice()
    {
        _isEnabled = false;
    }

    public void onUnKnownDevice()
    {
        _isEnabled = false;
    }

    public void onCheckFaild(string msg)
    {
        _isEnabled = false;
        if (Global.DEBUG)
        {
            Debug.LogWarning("Screen record support check failed: " + msg);
        }
    }
}
