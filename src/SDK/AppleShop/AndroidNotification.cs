using UnityEngine;
using LitJson;

/// <summary>
/// 安卓本地推送处理类(极光推送)
/// </summary>
public class AndroidNotification : MonoBehaviour
{
    public const long COOK_DAYNOTICE_ID1 = 1;
    public const long COOK_DAYNOTICE_ID2 = 2;
    public const long ARENA_DAYNOTICE_ID3 = 3;

    public const string TITLE = "灵魂撕裂";
    private static long notificationId = 0;  //notification的现存数量

    /// <summary>
    /// initialize jpush
    /// </summary>
    void Awake()
    {
        if (Global.LOG)
        {
            Debug.Log("JiGuang Notification initialized");
        }

        // Set the GameObject name to which the Android Java SDK messages are sent.
        // This needs to be called before the Android Java SDK sends a registration Id or any Bundle messages to Unity
        var androidJPushGameObject = gameObject;
        DontDestroyOnLoad(androidJPushGameObject);
        if (PlatformUtil.GetChannelLabel() != "pf_android_baidu")
        {
            JPush.JPushBinding.InitJPush(androidJPushGameObject.name, string.Empty);
        }
    }

    /// <summary>
    /// 每天的某个时刻定时弹出Notification
    /// </summary>
    /// <param name="content">推送的内容</param>
    /// <param name="nHour">时间定在某个时刻的小时</param>
    /// <param name="nMinute">时间定在某个时刻的分钟</param>
    public static void AddLocalNotificationDay(string content, int nHour, int nMinute)
    {
        notificationId = notificationId + 1;
        if (PlatformUtil.GetChannelLabel() != "pf_android_baidu")
        {
            JPush.JPushBinding.AddLocalNotificationDay(notificationId, TITLE, content, nHour, nMinute);
        }
    }

    /// <summary>
    /// 单次推送（一定可以弹出，但是仅在程序处于后台的情况下）
    /// </summary>
    /// <param name="content">推送的内容</param>
    public static void AddLocalNotificationOnce(string content)
    {
        notificationId = notificationId + 1;
        if (PlatformUtil.GetChannelLabel() != "pf_android_baidu")
        {
            JPush.JPushBinding.AddLocalNotificationOnce(notificationId, TITLE, content);
        }
    }

    /// <summary>
    /// 每天的某个时刻推送
    /// </summary>
    /// <param name="nid">推送的ID</param>
    /// <param name="content">推送的内容</param>
    /// <param name="nHour">推送的某个时刻的小时</param>
    /// <param name="nMinuite">推送的某个时刻的分钟</param>
    public static void AddLocalNotificationEveryDay(long nid, string content, int nHour, int nMinuite)
    {
        if (PlatformUtil.GetChannelLabel() != "pf_android_baidu")
        {
            JPush.JPushBinding.AddLocalNotificationEveryDay(nid, TITLE, content, nHour, nMinuite);
        }
    }

    /// <summary>
    /// 清除推送
    /// </summary>
    public static void ClearAllLocalNotifications()
    {
        if (PlatformUtil.GetChannelLabel() != "pf_android_baidu")
        {
            JPush.JPushBinding.ClearAllLocalNotification();
        }
    }
}
