/// <summary>
/// 角色身上 buff 的变化(ActorAttackState.OnBuffChangedEvent)
/// </summary>
public enum BuffUpdateType {
    /// <summary>
    /// Add is 0, so an unset update type reads as an added buff.
    /// </summary>
    Add,
    Reset,
    Remove,
    Triger,     // buff 被触发(如灵络)
}
