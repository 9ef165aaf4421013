/// <summary>
/// 武将身上的一件装备：同步来的装备信息(EquipInfo：装备 id、等级、阶级)，加上所属武将的成长等级。
/// 装备的属性来自装备进阶表(EquipmentRankupConfig，id 为 装备id * 100 + 阶级)。
/// </summary>
public class Equipment
{
    private EquipInfo _info;
    private int _growthLevel;

    public Equipment(EquipInfo info, int growthLevel)
    {
        _info = info;
        // The growth level is stored as a value, so later changes to the character's growth level
        // are not reflected here.
        _growthLevel = growthLevel;
    }

    public EquipInfo Info
    {
        get { return _info; }
    }

    public int Level
    {
        get { return _info.Level; }
    }

    public int Stage
    {
        get { return _info.Stage; }
    }

    /// <summary>所属武将的成长等级</summary>
    public int GrowthLevel
    {
        get { return _growthLevel; }
    }

    /// <summary>装备进阶表的 id</summary>
    public int StageId
    {
        // Computed on each read from the current stage, so it changes whenever Info's stage
        // changes.
        get { return EquipmentRankupConfig.GetConfigId(_info.EquipmentId, _info.Stage); }
    }

    /// <summary>装备的成长率(百分数)，与武将同一规则：阶级与成长等级越高越大</summary>
    public static float GetGrowthRatio(int stage, int growthLevel)
    {
        // Delegates to Character, so equipment and characters share one growth formula.
        return Character.GetGrowthRatio(stage, growthLevel);
    }
}
