/// <summary>
/// 系统错误：服务器返回某个系统(SystemType)的某个操作的错误号时发出 OnErrorEvent(系统, 操作, 错误号)。
/// </summary>
public class ErrorMgr
{
    public event Callback<SystemType, int, int> OnErrorEvent;
}
