/// <summary> HttpLogMgr.SendLog 的步骤号(SDK登录各步) </summary>
public static class HttpLogType
{
    /// <summary>
    /// These numbers are sent as step ids, so keep them stable.
    /// </summary>
    public const int BeforeGameInfo = 2;  // sdk更新登录状态
    public const int LoginResult = 3;     // sdk登录成功
    public const int LoginFailed = 4;     // sdk登录失败
}
