using System;

/// <summary>
/// 调试配置，读自可写目录下的 Cache/DebugMode（JSON，见 Global.DEBUG_MODE），文件存在时开启调试模式。
/// serverlistUrl：服务器列表 ServerList.txt 所在的地址（以 "/" 结尾），如指向本机的 "http://127.0.0.1:8080/"，
/// 为空时用正式地址；gameVersion：替换客户端的游戏版本号，为空时不替换；
/// updateUrl：资源更新的地址(以 "/" 结尾，其下有获取版本的接口 getChannelCache、资源列表和资源文件)，为空时用正式地址。
/// </summary>
[Serializable]
public class DebugMode
{
    public string serverlistUrl;
    public string gameVersion;
    public string updateUrl;

    /// <summary>
    /// 开启调试模式：打开调试日志和调试按钮
    /// </summary>
    public static void EnableDebug()
    {
        Global.DEBUG = true;
        Global.LOG = true;
        Global.AllowDebugging = true;
    }
}
