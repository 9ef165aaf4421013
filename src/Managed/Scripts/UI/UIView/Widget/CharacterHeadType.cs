/// <summary>
/// 角色头像的显示方式：Normal 只显示头像；GouCondition 不满足条件时头像置灰，满足时打勾
/// </summary>
public enum CharacterHeadType
{
    Normal,
    GouCondition,
}
