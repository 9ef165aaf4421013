/// <summary>
/// 购买技能点的检查结果：可以购买、技能点已满、魂钻不足。
/// </summary>
public enum BuySkillPointResult
{
    Valid,
    ExceedMaxSkillPoint,
    NoEnoughSoul,
}
