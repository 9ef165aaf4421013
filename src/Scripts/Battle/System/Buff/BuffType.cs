/// <summary>
/// Buff 的基础类型(Buff.BaseType)，按类型在角色身上查找 buff
/// </summary>
public enum BuffType {
    Normal,
    FadeToBlackBuff,    // 死亡倒计时
}
