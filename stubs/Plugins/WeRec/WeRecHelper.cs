// Stand-in for the WeRec screen-recording SDK's WeRecHelper and its recorder: recording is not
// available here (no device to record), so the support check answers "not supported", a recording
// never starts and the recorder never raises RecordingStateChangedEvent.
using System;
using WeRec;

public static class WeRecHelper
{
    static readonly WeRec.WeRecRecorder _recorder = new WeRec.WeRecRecorder();

    public static WeRec.WeRecRecorder getRecorder() { return _recorder; }

    public static bool isRecording() { return _recorder.IsRecording; }

    public static void checkSupport(WeRecSupportListener listener) { listener.onNonSupportDevice(); }

    public static StartRecordResult startRecording() { return StartRecordResult.Failed; }

    public static StopRecordResult stopRecording() { return StopRecordResult.IsNotRecording; }

    public static void startPlugin() { }
}

namespace WeRec
{
    public class WeRecRecorder
    {
        public event Action<bool> RecordingStateChangedEvent;

        public bool IsRecording { get; private set; }
    }
}
