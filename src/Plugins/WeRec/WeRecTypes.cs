/*
 * Defines the outcomes of starting and stopping a WeRec recording, and a listener with four
 * callbacks that report device support or a failed check.
 */
namespace WeRec {
    public enum StartRecordResult {
        Success,
        IsRecording,
        Failed,
    }

    public enum StopRecordResult {
        Success,
        IsNotRecording,
        MinTimeLimit,
        Failed,
    }

    public interface WeRecSupportListener {
        void onSupportDevice();
        void onNonSupportDevice();
        void onUnKnownDevice();
        void onCheckFaild(string msg);
    }
}
