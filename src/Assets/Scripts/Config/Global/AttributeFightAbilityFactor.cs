using System;

/// <summary>
/// The weights of the attributes in a fight ability: (atk * atk-weight * (1 + crit * crit-weight) + def * def-weight + hp * hp-weight + sta * sta-weight).
/// </summary>
[Serializable]
public struct AttributeFightAbilityFactor
{
    public float atk;
    public float crit;
    public float def;
    public float hp;
    public float sta;
}
