/// <summary>
/// 角色属性的类型，值即系统buff表（SystemBuff.Attributes）的 type，顺序同属性文字 5801-5806（生命、攻击、法力、体力、防御、暴击）
/// </summary>
public enum AttributeType {
    Hp = 1,
    Atk,
    Mp,
    Sp,
    Def,
    Crit,
}
