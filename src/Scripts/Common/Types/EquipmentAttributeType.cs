/// <summary>
/// 装备变化了的属性：等级，进阶(阶级)
/// </summary>
public enum EquipmentAttributeType
{
    Level,
    Breach,
}
