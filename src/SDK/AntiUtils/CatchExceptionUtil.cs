using UnityEngine;
using System;
using System.Text;

/// <summary>
/// 日志异常处理
/// </summary>
public class CatchExceptionUtil : MonoBehaviour
{
    /// <summary>
    /// 是否已经提交过异常
    /// </summary>
    private static bool _isException = false;

    /// <summary>
    /// 初始化安卓异常捕捉(由于需要尽早，所以在游戏开始之前进行初始化)
    /// </summary>
    public static void Init()
    {
#if UNITY_EDITOR
#elif UNITY_ANDROID 
        using (AndroidJavaClass jc = new AndroidJavaClass("com.aldano.reachability.Reachability"))
        {
            using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance"))
            {
                jo.Call("initUncaughtException");
            }
        }
#endif
    }

    /// <summary>
    /// 异常触发
    /// </summary>
    /// <param name="text"></param>
    private void OnCatchException(string text)
    {
        ReqException(text);
    }

    private void Awake()
    {
        Application.logMessageReceived += OnLog;
        InitDevice();
    }

    private void InitDevice()
    {
        _isException = false;
#if UNITY_EDITOR
#elif UNITY_ANDROID 
        using (AndroidJavaClass jc = new AndroidJavaClass("com.aldano.reachability.Reachability"))
        {
            if (jc != null)
            {
                string device = jc.CallStatic<string>("getDevice");
                if (!string.IsNullOrEmpty(device))
                {
                    Global.device = device;
                }

                string os = jc.CallStatic<string>("getOS");
                if (!string.IsNullOrEmpty(os))
                {
                    Global.os = os;
                }
            }
        }
#endif
    }

    private void OnDestroy()
    {
        Application.logMessageReceived -= OnLog;
    }

    private static void OnLog(string message, string stacktrace, LogType type)
    {
        if (type == LogType.Exception || type == LogType.Error)
        {
            StringBuilder stringBuilder = Global.defaultStringBuilder;
            stringBuilder.Clear();
            stringBuilder.Append(message);
            stringBuilder.Append(stacktrace.Replace("\n", string.Empty));
            string fullReason = stringBuilder.ToString();
            string reason = fullReason.Substring(0, Math.Min(fullReason.Length, 300));
            ReqException(reason);
        }
    }

    /// <summary>
    /// 发送异常
    /// </summary>
    /// <param name="reason"></param>
    private static void ReqException(string reason)
    {
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        string exceptionUrl = loginMgr.catchExceptionURL;
        if (_isException || string.IsNullOrEmpty(exceptionUrl))
        {
            //已经提交过异常
            return;
        }

        //编码为base64
        byte[] bytesEncode = System.Text.Encoding.ASCII.GetBytes(reason);
        string base64Reason = System.Convert.ToBase64String(bytesEncode, 0, bytesEncode.Length);

        //发送异常
        GameManager gameMgr = Singleton<GameManager>.Instance;
        int serverId = loginMgr.CurServer.id + 100000;
        _isException = true;
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Clear();
        stringBuilder.AppendFormat("game={0}", "ss");
		stringBuilder.AppendFormat("&serverId={0}", serverId.ToString());
        stringBuilder.AppendFormat("&content={0}", Uri.EscapeDataString(base64Reason));
        stringBuilder.AppendFormat("&channel={0}", PlatformUtil.GetChannelLabel());
        string device = Global.device;
        if (!string.IsNullOrEmpty(device))
        {
            stringBuilder.AppendFormat("&device={0}", device);
        }

        string os = Global.os;
        if (!string.IsNullOrEmpty(os))
        {
            stringBuilder.AppendFormat("&os={0}", os);
        }

        stringBuilder.AppendFormat("&account={0}", loginMgr.AccountId.ToString());
        stringBuilder.AppendFormat("&roleName={0}", gameMgr.MainPlayer.PlayerInfo.PlayerName);
        Singleton<HttpSynRequestMgr>.Instance.StartHttpRequest(exceptionUrl, OnCatchResult, stringBuilder.ToString());
    }

    private static void OnCatchResult(bool isSuccess, string responseContent)
    {
    }
}
