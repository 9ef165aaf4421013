/// <summary>战力变化的原因，可组合(OnFightAbilityChangedEvent 的参数)</summary>
[System.Flags]
public enum FightAbilityChangeType
{
    Level = 1, // 玩家升级
}
