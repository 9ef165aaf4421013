/// <summary>
/// 选择武将时武将的额外状态：无、护送中。
/// </summary>
public enum CharacterExtraState
{
    None,
    InEscort,
}
