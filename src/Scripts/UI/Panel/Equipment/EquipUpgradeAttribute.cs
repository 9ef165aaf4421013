/*
 * One attribute row in the equipment upgrade view. It shows the value at the equipment's current
 * level and at the next level, both computed by GetValue. The next-level label is hidden when the
 * caller reports max level.
 */
using UnityEngine;

/// <summary>
/// 装备升级界面的一条属性：当前等级的值和下一级的值(满级时不显示)。
/// 与武将属性的算法相同：进阶表的属性 * 装备等级 * 成长率，暴击不随等级和成长率变。
/// </summary>
public class EquipUpgradeAttribute : MonoBehaviour
{
    public UILabel labValue;
    public UILabel labNextValue;

    void Awake()
    {
        if (labValue == null || labNextValue == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("EquipUpgradeAttribute bind error");
            }
        }
    }

    public void UpdateAttribute(EquipmentRankupConfig config, AttributeTypeValue attribute, Equipment equip, bool isMaxLevel)
    {
        labValue.text = GetValue(attribute, equip, equip.Level);
        labNextValue.gameObject.SetActive(!isMaxLevel);
        // The next-level text is computed even at max level. Only its visibility changes.
        labNextValue.text = GetValue(attribute, equip, equip.Level + 1);
    }

    static string GetValue(AttributeTypeValue attribute, Equipment equip, int level)
    {
        if (attribute.type == AttributeType.Crit)
        {
            // Crit is shown as stored, with up to two decimals: 12.5 gives "12.5" and 10 gives
            // "10".
            return attribute.value.ToString("0.##");
        }
        // The growth ratio is divided by 100 before use. For example, value 20, level 3 and ratio
        // 150 give 20*3*1.5 = 90, and a fractional result such as 10.2 rounds up to 11.
        float growthRatio = Equipment.GetGrowthRatio(equip.Stage, equip.GrowthLevel) * 0.01f;
        return Mathf.CeilToInt(attribute.value * level * growthRatio).ToString();
    }
}
