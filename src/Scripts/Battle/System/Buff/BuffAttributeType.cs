/// <summary>
/// Buff 修改的角色属性
/// </summary>
public enum BuffAttributeType {
    /// <summary>
    /// Atk is 0, so an unset attribute type modifies attack.
    /// </summary>
    Atk,    // 攻击
    Def,    // 防御
    Hp,     // 生命(含上限)
    Sta,    // 耐力
    Mp,     // 灵力
    Crit,   // 暴击率
}
