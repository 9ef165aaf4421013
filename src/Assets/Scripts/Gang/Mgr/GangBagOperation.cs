/// <summary>
/// 帮派福袋的操作：服务器的错误消息(ResErrorMessage, SystemType.GangBag)中的操作
/// </summary>
public enum GangBagOperation
{
    CreateBag = 1,  //发福袋
    GetBag = 2,     //领福袋
}
