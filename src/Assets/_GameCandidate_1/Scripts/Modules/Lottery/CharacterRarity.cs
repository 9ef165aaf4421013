/// <summary>
/// 武将的稀有度：按武将配置的成长等级(CharacterConfig.GrowthLevel)，普通、队长、超级队长
/// </summary>
public enum CharacterRarity
{
    /// <summary>
    /// The unset value; TopArenaOpponent holds it until team data arrives.
    /// </summary>
    None,
    Common,
    Captain,
    SuperCaptain,
}
