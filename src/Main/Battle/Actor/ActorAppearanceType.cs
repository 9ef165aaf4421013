/// <summary>
/// 角色的外观类型，由组装角色时设置(默认 None)。
/// </summary>
public enum ActorAppearanceType
{
    None,
}
