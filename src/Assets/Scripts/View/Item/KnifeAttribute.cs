/// <summary>
/// 刀魂属性：与修炼属性一样显示生命、体质、攻击、防御
/// </summary>
public class KnifeAttribute : ShuluolingAttribute
{
    /// <summary>显示 knifeId 那一级刀魂的属性</summary>
    public void Init(CharacterAttributesMin attributes, int knifeId)
    {
        Init(attributes);
    }
}
