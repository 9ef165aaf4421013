/// <summary>
/// GirlConfig 的激活条件（Demand），配置表单元格由 ConfigLoader.ParseStruct 读入。
/// </summary>
[System.Serializable]
public struct AcquireCondition
{
}
