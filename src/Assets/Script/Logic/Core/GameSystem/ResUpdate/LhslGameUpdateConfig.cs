/*
 * Holds the values the resource updater needs. InitConfig copies the game alias, channel, country
 * and local app version from AppConst and reads the device id. When a debug-mode file gives an
 * update URL, InitConfig points both the version endpoint and the resource download list at it.
 * AllPackage is static and shared by every instance; it drives both folder creation and the
 * mapping from a resource name to its package. The mobile-network permission is set only from
 * outside, through SetIsAllowViaWWW.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 游戏更新配置。AllPackage：资源所在的数据包目录(相对于资源根目录，以 "/" 结尾)，按查找顺序排列；
/// 空串是主包(资源直接放在根目录下)，其余是按角色等级(ResourceUpdateSetting)逐个需要的子包。
/// 获取版本接口的参数取自 AppConst(GameSubPackManager 启动时设置)；调试模式(Cache/DebugMode 的 updateUrl)下
/// 版本接口和资源下载地址都指向 updateUrl。
/// </summary>
public class LhslGameUpdateConfig
{
    public static readonly List<string> AllPackage = new List<string> { string.Empty, "Sub1/" };

    public const string GAME_VERSION_INTERFACE = "getChannelCache";   // 调试地址下获取版本的接口

    private string _gameAlias;
    private string _channel;
    private string _country;
    private string _deviceId;
    private int _localAppVersion;
    private bool _isAllowViaWWW;

    public string GameAlias { get { return _gameAlias; } }
    public string Channel { get { return _channel; } }
    public string Country { get { return _country; } }
    public string DeviceId { get { return _deviceId; } }
    public int LocalAppVersion { get { return _localAppVersion; } }
    /// <summary>是否允许用移动网络(非 WIFI)下载</summary>
    public bool IsAllowViaWWW { get { return _isAllowViaWWW; } }
    /// <summary>子包目录，下标与 ResourceUpdateSetting 的等级一一对应</summary>
    public List<string> SubpackagesDirectorys { get { return AllPackage; } }

    public void InitConfig()
    {
        _gameAlias = AppConst.GAME_ALIAS;
        _channel = AppConst.Channel;
        _country = AppConst.Country;
        _localAppVersion = AppConst.LocalAppVersion;
        _deviceId = SystemInfo.deviceUniqueIdentifier;

        DebugMode debugMode = JsonUtility.Load<DebugMode>(Global.DEBUG_MODE);
        if (debugMode != null && !string.IsNullOrEmpty(debugMode.updateUrl))
        {
            // The interface name is appended with no separator, so updateUrl must already end
            // where the path continues.
            AppConst.GameVersionUrl = debugMode.updateUrl + GAME_VERSION_INTERFACE;
            // The download list becomes this single entry and replaces any other resource URLs.
            AppConst.ResourceUrl = new string[] { debugMode.updateUrl };
        }
    }

    /// <summary>在可写目录的外部资源目录下建好各数据包的目录</summary>
    public void CreateAllPackageFolder()
    {
        string root = GameUpdate.FileUtil.PersistentDataPath + GameUpdate.FileUtil.externalDirectory;
        for (int i = 0; i < AllPackage.Count; i++)
        {
            // CreateDirectory also creates missing parents and does nothing if the folder exists.
            // The main package's empty name makes the root folder itself.
            Directory.CreateDirectory(root + AllPackage[i]);
        }
    }

    public void SetIsAllowViaWWW(bool isAllow)
    {
        _isAllowViaWWW = isAllow;
    }

    /// <summary>资源所在的数据包：名字以之开头的最长的包目录</summary>
    public static string GetPackageName(string resourceName)
    {
        string package = string.Empty;
        for (int i = 0; i < AllPackage.Count; i++)
        {
            // The longest matching prefix wins. Example: for "Sub1/hero.ab", both "" and "Sub1/"
            // match and "Sub1/" wins by length; for "hero.ab" only the main package matches, so
            // the result is the empty string.
            if (resourceName.StartsWith(AllPackage[i]) && AllPackage[i].Length > package.Length)
            {
                package = AllPackage[i];
            }
        }
        return package;
    }
}
