using System.Collections.Generic;

/// <summary>
/// 游戏更新配置。AllPackage：资源所在的数据包目录(相对于资源根目录，以 "/" 结尾)，按查找顺序排列；
/// 空串是主包(资源直接放在根目录下)。
/// </summary>
public class LhslGameUpdateConfig
{
    public static readonly List<string> AllPackage = new List<string> { string.Empty };
}
