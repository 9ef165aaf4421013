/// <summary>
/// 角色基础状态机(CharacterBaseFSM)的状态，名字见 ActorBasicState.STATE_NAME(下标即状态值)。
/// </summary>
public enum ActorBaseState
{
    /// <summary>
    /// None is 0, so an unset ActorBaseState value reads as None.
    /// </summary>
    None,
    Idle,
    Stun,
    Defend,
    Dash,
    Run,
    Attack,
    SkillAttack,
    HandleHurt,
}
