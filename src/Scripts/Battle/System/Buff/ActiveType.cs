/// <summary>
/// 被动技能的生效方式
/// </summary>
public enum ActiveType {
    /// <summary>
    /// Always is 0, so an unset value re-adds the buff every time.
    /// </summary>
    Always, // 每次条件满足都加 buff
    Once,   // 只触发一次
}
