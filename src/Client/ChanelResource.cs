/// <summary>
/// 渠道使用的资源(预制体)目录：Prefabs 为默认(中文)，其余为各语言版本。
/// </summary>
public enum ChanelResource
{
    /// <summary>
    /// Implicit values count up from 0 in declaration order, so inserting a member shifts later
    /// values.
    /// </summary>
    Prefabs,
    Prefabs_Deutschlan,
    Prefabs_EN,
    Prefabs_French,
    Prefabs_Russian,
    Prefabs_TaiWan,
    Prefabs_Thai,
    Prefabs_Korean,
}
