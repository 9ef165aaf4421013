/// <summary>
/// 一个灵魂共鸣技能：技能 id、等级、是否启用(0/1)。
/// 阵容(SoulResonanceGroupInfo)和出战队伍(FighterGroup)里持有它；换阵容时等级和启用都归 0。
/// </summary>
public class SoulResonance
{
    private int _skillId;
    /// <summary>
    /// The info panel sets this to the matching character's stage + 1, or 0 when that character is
    /// locked.
    /// </summary>
    private int _level;
    /// <summary>
    /// Enabled is stored as an int; the code here sets it to 1 when building both selections and
    /// panel icons.
    /// </summary>
    private int _isEnable;

    public int SkillId
    {
        get { return _skillId; }
        set { _skillId = value; }
    }

    public int Level
    {
        get { return _level; }
        set { _level = value; }
    }

    public int IsEnable
    {
        get { return _isEnable; }
        set { _isEnable = value; }
    }
}
