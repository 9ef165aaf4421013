/// <summary>
/// 翻滚(Dash)失败的原因：角色处于破防状态，或体力(Sp)不足。
/// </summary>
public enum DashFailedType {
    DefenceBroken,
    StaminaNotEnough,
    SelfSpState = DefenceBroken, // 自身状态(破防)不能翻滚
    NotEnoughSp = StaminaNotEnough, // 体力不足
}
