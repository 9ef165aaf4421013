/// <summary>
/// 成就变化(AchievementMgr.OnAchieventmentChange)：进度变化、新完成、领奖成功
/// </summary>
public enum AchievementChange
{
    /// <summary>
    /// Progress value changed.
    /// </summary>
    NewValue,
    /// <summary>
    /// Newly finished.
    /// </summary>
    NewFinish,
    /// <summary>
    /// Reward claimed.
    /// </summary>
    NewReward,
}
