/*
 * Holds the six core attributes with helpers to clear them and copy them from another instance.
 * GetAttributeTypeValues turns them into a list of nonzero typed values in AttributeType order,
 * which is not the field order.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 角色的全部属性（生命、法力、攻击、防御、体力、暴击），用于武将最终属性、装备升阶和羁绊等级的属性加成。
/// A config cell holds the public fields in declaration order, ','-separated: "hp,mp,atk,def,sta,crit".
/// </summary>
[Serializable]
public class CharacterAttributes
{
    public float hp;
    public float mp;
    public float atk;
    public float def;
    public float sta;
    public float crit;

    public void Clear()
    {
        hp = 0f;
        mp = 0f;
        atk = 0f;
        def = 0f;
        sta = 0f;
        crit = 0f;
    }

    /// <summary>
    /// Copies every field from other, which must not be null.
    /// </summary>
    public void Set(CharacterAttributes other)
    {
        hp = other.hp;
        mp = other.mp;
        atk = other.atk;
        def = other.def;
        sta = other.sta;
        crit = other.crit;
    }

    /// <summary>
    /// 列出不为 0 的属性，按 AttributeType 的顺序（生命、攻击、法力、体力、防御、暴击）
    /// </summary>
    public static void GetAttributeTypeValues(CharacterAttributes attributes, out AttributeTypeValue[] values)
    {
        List<AttributeTypeValue> list = new List<AttributeTypeValue>();
        if (attributes != null)
        {
            AddAttributeTypeValue(list, AttributeType.Hp, attributes.hp);
            AddAttributeTypeValue(list, AttributeType.Atk, attributes.atk);
            AddAttributeTypeValue(list, AttributeType.Mp, attributes.mp);
            // The sta field maps to AttributeType.Sp, and mp comes after atk here, unlike the
            // field order.
            AddAttributeTypeValue(list, AttributeType.Sp, attributes.sta);
            AddAttributeTypeValue(list, AttributeType.Def, attributes.def);
            AddAttributeTypeValue(list, AttributeType.Crit, attributes.crit);
        }
        // Null attributes give an empty array, never null.
        values = list.ToArray();
    }

    private static void AddAttributeTypeValue(List<AttributeTypeValue> list, AttributeType type, float value)
    {
        // Only exact zeros are dropped. Example: hp 100 and crit 0.05 with the rest 0 give [Hp
        // 100, Crit 0.05].
        if (value == 0f)
        {
            return;
        }
        AttributeTypeValue typeValue = new AttributeTypeValue();
        typeValue.type = type;
        typeValue.value = value;
        list.Add(typeValue);
    }
}
