/// <summary>
/// 打开技能预览面板(SkillPreviewPanel)的参数：预览的武将、阶级和要演示的技能。
/// </summary>
public struct CharacterPreviewInfo
{
    public int charId;
    public int stage;
    /// <summary>
    /// An array, so one preview can demonstrate several skills.
    /// </summary>
    public int[] skillId;
}
