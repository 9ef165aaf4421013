/// <summary>
/// 渠道标识：GameSubPackManager 的 Inspector 中选择，ToString() 即 Global.CHANNEL_FLAG；
/// 多语言版本的渠道名包含语言后缀（见 GameSubPackManager.GetLanguageVersion）。
/// </summary>
public enum ChanelFlag
{
    hg,
}
