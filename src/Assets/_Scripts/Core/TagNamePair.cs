using System;

/// <summary>
/// 预加载配置：Prefab 名字和它的标签（Inspector 中编辑的预加载列表项）。
/// </summary>
[Serializable]
public struct TagNamePair
{
    public string tag;
    public string Name;
}
