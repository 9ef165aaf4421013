/// <summary>
/// 武将升阶的检查结果：可以升阶、金币不足、升阶道具不足、已到最高阶。
/// </summary>
public enum CharacterStageUpResult
{
    /// <summary>
    /// Returned once the stage-up request has been sent to the server.
    /// </summary>
    Success,
    MoneyNotEnough,
    ItemNotEnough,
    ExceedMaxStageLevel,
}
