/// <summary>
/// Buff 修改数值的方式
/// </summary>
public enum BuffModifyType {
    /// <summary>
    /// Add is 0, so an unset modify type adds to the current value.
    /// </summary>
    Add,            // 在当前值上增加
    Reset,          // 设为新值
    ResetToInit,    // 恢复初始值
}
