/// <summary>
/// 应用常量：渠道、地区、版本、更新地址等，由 GameSubPackManager 启动时设置。
/// </summary>
public static class AppConst
{
    public static string GAME_ALIAS = string.Empty;     // 游戏代号，用于平台接口参数
    public static string Channel = string.Empty;        // 渠道标识
    public static string Country = string.Empty;        // 地区
    public static string[] ResourceUrl;                 // 资源下载地址
    public static string GameVersionUrl = string.Empty; // 获取服务器游戏版本的地址
    public static int LocalAppVersion;                  // 本地安装包版本
    public static bool isObb;                           // 资源是否在 obb 扩展包中
    public static bool isUnCompressObb;                 // obb 扩展包是否未压缩
    public static bool IsDisableUpdate;                 // 是否关闭资源更新
    public static GameVersion ServerGameVersionCache;   // 缓存的服务器游戏版本，没有时为 null
}
