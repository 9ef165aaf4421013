/*
 * Holds the six core attributes with in-place clear, copy, add and subtract. Several bonus sources
 * can be summed into one instance and taken back out.
 */
using System;

/// <summary>
/// 角色的基础属性（生命、法力、攻击、防御、体力、暴击），用于劲刃、魂压、苏鲁岭、助战、死神之力和全局BUFF的属性加成。
/// A config cell holds the public fields in declaration order, ','-separated: "hp,mp,atk,def,sta,crit".
/// </summary>
[Serializable]
public class CharacterAttributesMin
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

    public void Set(CharacterAttributesMin other)
    {
        hp = other.hp;
        mp = other.mp;
        atk = other.atk;
        def = other.def;
        sta = other.sta;
        crit = other.crit;
    }

    public void Add(CharacterAttributesMin other)
    {
        hp += other.hp;
        mp += other.mp;
        atk += other.atk;
        def += other.def;
        sta += other.sta;
        crit += other.crit;
    }

    /// <summary>
    /// Sub reverses Add field by field. After a.Add(b) then a.Sub(b), a holds its old values, up to
    /// float rounding.
    /// </summary>
    public void Sub(CharacterAttributesMin other)
    {
        hp -= other.hp;
        mp -= other.mp;
        atk -= other.atk;
        def -= other.def;
        sta -= other.sta;
        crit -= other.crit;
    }
}
