/// <summary>
/// 提示框类型
/// </summary>
public enum AlertType
{
    /// <summary>
    /// SimpleMessage is 0, so an unset alert type is a timed message.
    /// </summary>
    SimpleMessage,          // 只有文字，几秒后自动关闭
    YesMessage,             // 文字 + 确定
    YesOrNoMessage,         // 文字 + 确定/取消
    YesOrNoOrCancelMessage, // 文字 + 是/否/取消
    ItemsYesOrNoMessage,    // 文字 + 物品列表 + 确定/取消
}
