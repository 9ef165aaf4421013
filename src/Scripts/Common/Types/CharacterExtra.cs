/// <summary>
/// 选择武将时一个武将在某个玩法中的情况(护送、魂之试炼)：是否已用过、剩余血量比例(0~1)、额外状态。
/// </summary>
public struct CharacterExtra
{
    public int charId;
    public bool isUsed;
    /// <summary>
    /// A fraction of full health, so 0.5 means half health left.
    /// </summary>
    public float hp;
    public CharacterExtraState state;
}
