/// <summary>
/// 飞行道具发射时取攻击属性的方式：UseSelf 用发射时给定的属性。
/// </summary>
public enum AttributesInheritType {
    UseSelf,
}
