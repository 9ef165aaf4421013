// 属性类型和数值（配置表用）
[System.Serializable]
public struct AttributeTypeValueEx
{
    /// <summary>
    /// As a struct, each copy holds its own independent type and value pair.
    /// </summary>
    public int type;
    public float value;
}
