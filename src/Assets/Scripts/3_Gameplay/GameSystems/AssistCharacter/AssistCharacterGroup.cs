/// <summary>
/// 可以辅助的角色的分组
/// </summary>
public enum AssistCharacterGroup
{
    /// <summary>
    /// SelfCharacter is 0, so an unset value means this group.
    /// </summary>
    SelfCharacter,  // 自身已激活辅助技能的角色
    GangCharacter,  // 公会成员设置为支援的角色
}
