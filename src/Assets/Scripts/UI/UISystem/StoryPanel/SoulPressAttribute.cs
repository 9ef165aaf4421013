/*
 * Writes a character's hp, sta, atk, def and crit into five labels, each label text starting with
 * a localized prefix. The first four values are rounded up to whole numbers, and crit is formatted
 * by one of two localized patterns chosen from its value.
 */
using UnityEngine;

public class SoulPressAttribute : MonoBehaviour
{
    public UILabel hpLabel;

    public UILabel staLabel;

    public UILabel atkLabel;
    public UILabel defLabel;
    public UILabel critLabel;

    private void Awake()
    {
        if (
            hpLabel == null ||
           atkLabel == null ||
            defLabel == null ||
            staLabel == null ||
            critLabel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("SoulPressAttribute bind error");
            }
        }
    }

    public void Init(CharacterAttributesMin attributes)
    {
        // The StringBuilder is shared through Global, so it is cleared before every label. Each
        // ToString produces a separate string before the next Clear reuses the buffer.
        System.Text.StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        // CeilToInt rounds up, so hp 99.1 is shown as 100, and 100.0 stays 100.
        hpLabel.text = sb.Append(LanUtil.GetLanStr(10)).AppendNumber(Mathf.CeilToInt(attributes.hp)).ToString();
        sb.Clear();
        staLabel.text = sb.Append(LanUtil.GetLanStr(15)).AppendNumber(Mathf.CeilToInt(attributes.sta)).ToString();

        sb.Clear();
        atkLabel.text = sb.Append(LanUtil.GetLanStr(12)).AppendNumber(Mathf.CeilToInt(attributes.atk)).ToString();
        sb.Clear();
        defLabel.text = sb.Append(LanUtil.GetLanStr(14)).AppendNumber(Mathf.CeilToInt(attributes.def)).ToString();
        sb.Clear();
        // The pattern is picked from the thousandths digit of crit. For crit 0.125,
        // RoundToInt(125) is 125 and 125 % 10 is 5, so id 34 is used. For 0.12, the value is 120
        // and 120 % 10 is 0, so id 32 is used.
        int languageId = (Mathf.RoundToInt(attributes.crit * 1000) % 10 == 0) ? 32 : 34;
        // Uses AppendFormat so crit is placed by the chosen localized pattern, rather than
        // appended as a number like the other four values.
        critLabel.text = sb.AppendFormat(LanUtil.GetLanStr(languageId), attributes.crit).ToString();
    }
}
