/*
 * Pairs one attribute type with its value, serializable for configs.
 */
using System;

/// <summary>
/// 一条属性：属性类型和数值
/// </summary>
[Serializable]
public struct AttributeTypeValue
{
    public AttributeType type;
    public float value;
}
