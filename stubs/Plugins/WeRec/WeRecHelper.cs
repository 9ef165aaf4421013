// Stand-in for the WeRec screen-recording SDK's WeRecHelper and its recorder: recording is not
// available here, so the recorder never records and never raises RecordingStateChangedEvent.
using System;

public static class WeRecHelper
{
    static readonly WeRec.WeRecRecorder _recorder = new WeRec.WeRecRecorder();

    public static WeRec.WeRecRecorder getRecorder() { return _recorder; }

    public static bool isRecording() { return _recorder.IsRecording; }
}

namespace WeRec
{
    public class WeRecRecorder
    {
        public event Action<bool> RecordingStateChangedEvent;

        public bool IsRecording { get; private set; }
    }
}
