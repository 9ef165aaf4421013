/// <summary>
/// 系统错误：服务器返回某个系统(SystemType)的某个操作的错误号时发出 OnErrorEvent(系统, 操作, 错误号)。
/// </summary>
public class ErrorMgr : GameSystem
{
    public event Callback<SystemType, int, int> OnErrorEvent;

    public override void Init()
    {
        // Once Init has run, every server error message is forwarded through OnErrorEvent.
        Singleton<UnityNetWork>.Instance.Protocol.OnResErrorMessage += OnResErrorMsg;
    }

    public override void Destroy()
    {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            network.Protocol.OnResErrorMessage -= OnResErrorMsg;
        }
    }

    private void OnResErrorMsg(Message message)
    {
        ResErrorMessage msg = message as ResErrorMessage;
        if (OnErrorEvent != null)
        {
            // The raw system number is cast to SystemType; error type and id pass through
            // unchanged.
            OnErrorEvent((SystemType)msg.SystemType, msg.ErrorType, msg.ErrorId);
        }
    }
}
