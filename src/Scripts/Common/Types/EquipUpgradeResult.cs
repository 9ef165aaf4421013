/// <summary>
/// 装备升级(进阶)的结果：成功，进阶道具不够，铜钱不够，等级不允许(超过玩家等级或已满级)，没有特权卡(一键升级)
/// </summary>
public enum EquipUpgradeResult
{
    /// <summary>
    /// Values count up from Success at 0 to NoPrivilegeCard at 4.
    /// </summary>
    Success,
    ItemNotEnough,
    MoneyNotEnough,
    LevelNotPermit,
    NoPrivilegeCard,
}
