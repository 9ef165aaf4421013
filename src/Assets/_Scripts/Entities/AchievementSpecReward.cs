/// <summary>
/// 成就的特殊奖励：玩家属性类的奖励道具(道具 id 即 PlayerAttributeType 的值)
/// </summary>
public enum AchievementSpecReward
{
    Exp = 1,
    Gold = 2,
    Linzi = 3,
    Soul = 4,
}
