/// <summary>
/// 辅助角色在当前战斗系统中的出战状态
/// </summary>
public enum AssistFightState
{
    CanSelect,      // 可以选择出战
    Selected,       // 已选择出战
    ForbidSelect,   // 禁选(是当前出战角色, 或同一角色已由别人辅助出战)
}
