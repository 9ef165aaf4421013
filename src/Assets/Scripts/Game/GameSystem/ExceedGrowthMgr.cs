/// <summary>
/// 超越成长：武将的成长等级。还没有培养过的武将(排行榜、奖励展示里的)是角色配置的初始成长等级。
/// </summary>
public class ExceedGrowthMgr
{
    /// <summary>武将的初始成长等级；没有该武将时为 0</summary>
    public static int GetDefaultGrowthLevel(int characterId)
    {
        // Uses the silent lookup, so an unknown character id gives 0 without a debug warning.
        CharacterConfig config = Singleton<ConfigManager>.Instance.Character.FindConfigById(characterId);
        return config != null ? config.GrowthLevel : 0;
    }
}
