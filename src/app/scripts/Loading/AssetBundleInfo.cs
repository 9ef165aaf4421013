using System;

/// <summary>
/// 资源包信息：包名和标志位(miscFlag 第 0 位为 1 表示常驻的公共包)。
/// </summary>
[Serializable]
public struct AssetBundleInfo
{
    public string name;
    public int miscFlag;
}
