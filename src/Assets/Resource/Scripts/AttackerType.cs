/// <summary>
/// 攻击者类型：Default 表示未在 Inspector 指定，由攻击组件按自己的种类补上(角色为 Actor)。
/// </summary>
public enum AttackerType {
    Default,
    Actor,
}
