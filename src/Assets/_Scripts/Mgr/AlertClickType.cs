/// <summary>
/// 提示框关闭时点击的按钮
/// </summary>
public enum AlertClickType
{
    /// <summary>
    /// Yes is 0, so an unset click value reads as Yes.
    /// </summary>
    Yes,
    No,
    Cancel,
}
