/*
 * Adds to a SystemBuff row a method that turns its attribute values at a given level into text.
 */
using System.Text;

// 系统buff表的一行
[System.Serializable]
public class SystemBuffConfig : SystemBuff
{
    // buff在level级时的属性加成（每级加成 * 等级）
    public string GetBuffAttributeDesc(int level)
    {
        StringBuilder sb = new StringBuilder();
        AttributeTypeValueEx[] attributes = Attributes;
        for (int i = 0; attributes != null && i < attributes.Length; i++)
        {
            if (i > 0)
            {
                sb.Append(", ");
            }
            // Example: values 5 and 10 at level 3 give "15, 30". A null array gives an empty
            // string.
            sb.Append(attributes[i].value * level);
        }
        return sb.ToString();
    }
}
