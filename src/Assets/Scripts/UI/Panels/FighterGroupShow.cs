/*
 * Fills the name, level and power labels from a FighterGroup; SetFighterGroup writes all three,
 * while UpdateCurFightPower can be called alone to refresh only the power.
 */
using UnityEngine;

/// <summary>
/// 出战准备界面上一方队伍(FighterGroup)的展示：名字、等级和战力
/// </summary>
public class FighterGroupShow : MonoBehaviour
{
    public UILabel nameLab;
    public UILabel levelLab;
    public UILabel fightPowerLab;

    public void SetFighterGroup(FighterGroup group)
    {
        nameLab.text = group.GroupName;
        levelLab.text = group.GroupLevel.ToString();
        UpdateCurFightPower(group);
    }

    public void UpdateCurFightPower(FighterGroup group)
    {
        // The int cast drops any fraction, so 1234.9 shows as 1234.
        fightPowerLab.text = ((int)group.GetFighterPower()).ToString();
    }
}
