/// <summary>
/// 阵营：玩家一方与敌方(另一方阵营即 (Camp)((int)camp == 0 ? 1 : 0))。Self 即玩家自己一方。
/// </summary>
public enum Camp
{
    Player = 0,
    Enemy = 1,
    Self = Player,
}
