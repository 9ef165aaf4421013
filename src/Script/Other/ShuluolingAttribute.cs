/*
 * Shows four attribute values (hp, sta, atk, def) on labels. Each label gets a localized prefix
 * followed by the value rounded up to a whole number. Awake only warns, and only in debug builds,
 * when a label is unbound. Init must be called with an attribute set to refresh the text.
 */
using UnityEngine;

/// <summary>
/// 修炼属性
/// </summary>
public class ShuluolingAttribute : MonoBehaviour {
    public UILabel hpLabel;
    public UILabel staLabel;
    public UILabel atkLabel;
    public UILabel defLabel;

    void Awake()
    {
        if (hpLabel == null || staLabel == null || atkLabel == null || defLabel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("SoulPressAttribute bind error");
            }
        }
       
    }

   

    public void Init(CharacterAttributesMin attributes)
    {
        // The shared builder is cleared before each label so text from the previous label is not
        // carried over. For example, an hp of 12.1 is shown as 13.
        System.Text.StringBuilder stringBuilder = Global.defaultStringBuilder;
        stringBuilder.Clear();
        hpLabel.text = stringBuilder.Append(LanUtil.GetLanStr(10)).AppendNumber(Mathf.CeilToInt(attributes.hp)).ToString();
        
        stringBuilder.Clear();
        staLabel.text = stringBuilder.Append(LanUtil.GetLanStr(15)).AppendNumber(Mathf.CeilToInt(attributes.sta)).ToString();
        
        stringBuilder.Clear();
        atkLabel.text = stringBuilder.Append(LanUtil.GetLanStr(12)).AppendNumber(Mathf.CeilToInt(attributes.atk)).ToString();
        
        stringBuilder.Clear();
        defLabel.text = stringBuilder.Append(LanUtil.GetLanStr(14)).AppendNumber(Mathf.CeilToInt(attributes.def)).ToString();

    }
}
