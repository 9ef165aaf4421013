/// <summary>
/// 能否领取成就奖励(AchievementMgr.CanReward)
/// </summary>
public enum AchievementRewardCheck
{
    None,                           // 没有这个成就
    NotFinish,
    Rewarded,
    CanReward,
    NeedRewardPreviousAchievement,  // 前置成就还没领奖
}
