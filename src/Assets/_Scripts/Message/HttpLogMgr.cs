/*
 * Static front end for step logging over HTTP. The first log lazily creates one shared HttpLog
 * with a cache file under the persistent data path, the game version, game name and endpoint, and
 * writes a start entry. Each shorter SendLog overload fills the missing fields with 0 or empty
 * strings, and the last overload writes an entry stamped with a sequence number and the time since
 * startup. Init must run before the first log, or the version stays -1.
 */
using System.Text;
using UnityEngine;

public class HttpLogMgr
{
    private static HttpLog httplog;
    static string gameName = "lhsl";
    static string url = "http://www.privacy-page.example/privacy.html";

    static string _gameVersion = "-1";

    static float _lastStartTime;

    private static int _stepIndex;

    public static void Init(string gameVersion)
    {
        _gameVersion = gameVersion;
    }

    public static HttpLog getHttpLog()
    {
        if (httplog != null)
        {
            return httplog;
        }
        _lastStartTime = Time.realtimeSinceStartup;
        string cachePath = ResourceManager.PersistentDataPath;
        StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        // Reuses the shared Global builder after clearing it. The path is joined without a
        // separator, so it relies on PersistentDataPath ending in one.
        string filePath = sb.Append(cachePath).Append("Cache/HttpLogCache").Append(".txt").ToString();
        if (_gameVersion == "-1" && Global.DEBUG)
        {
            Debug.LogWarning("HttpLogMgr gameVersion not init");
        }
        httplog = new HttpLog(filePath, _gameVersion, gameName, url);
        // httplog is assigned before SendStart, so the nested SendLog reuses it instead of
        // recursing.
        SendStart();
        return httplog;
    }

    /// <summary>
    /// Every read increments the value. Because the receiver is evaluated before the argument, the
    /// start entry from the first SendLog gets 1 and that call's own entry gets 2.
    /// </summary>
    public static int StepIndex
    {
        get
        {
            _stepIndex++;
            return _stepIndex;
        }
    }
  
    static void SendStart()
    {
        SendLog(1, "日志记录初始化!");
    }

    /// <summary>
    /// Writes a final entry, then stops the shared logger; if nothing was logged before, the logger
    /// is created first.
    /// </summary>
    public static void WorkEnd()
    {
        SendLog(100, "卸载自身!");
        HttpLog httplog = getHttpLog();
        httplog.Stop();
    }

	public static void SendLog(int step, string content)
	{
		SendLog(step, content, 0);
	}

    public static void SendLog(int step, string content, int serverId)
    {
        SendLog(step, content, serverId, string.Empty);
    }

    public static void SendLog(int step, string content, int serverId, string account)
    {
        SendLog(step, content, serverId, account, string.Empty);
    }

	public static void SendLog(int step, string content, int serverId, string account, string platfromUid)
	{
        SendLog(step, content, serverId, account, platfromUid, string.Empty);

	}

    /// <summary>
    /// The same time since startup goes into the entry's time field and into its text.
    /// </summary>
    public static void SendLog(int step, string content, int serverId, string account, string platfromUid, string name)
    {
        float realStartTime = Time.realtimeSinceStartup;
        _lastStartTime = realStartTime;

        var str_value = string.Format("{0} -->当前启动总时间{1}<--", content, realStartTime);
        getHttpLog().WritLog(new HttpLogData(StepIndex, realStartTime, str_value, account, serverId, name,PlatformUtil.GetChannelLabel(),platfromUid));
    }
}
