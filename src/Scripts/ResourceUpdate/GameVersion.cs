/*
 * Holds the server's resource version and builds the resource list file name from it; for example,
 * Version 1.2 gives ResourceList_1.2.txt.
 */
using ResourceUpdate;

/// <summary>
/// 服务器的游戏版本信息（获取渠道版本接口返回的 JSON）：资源版本号决定要下载的资源列表文件。
/// </summary>
public class GameVersion : IResourceVersion
{
    public string Version;  // 资源版本号
    public int IsTest;      // 1 为测试版本，登录时只显示特殊服务器组

    public string GetResourceListFileName()
    {
        return string.Format("ResourceList_{0}.txt", Version);
    }
}
