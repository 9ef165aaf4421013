/// <summary>
/// 帮派福袋的错误号：服务器的错误消息(ResErrorMessage, SystemType.GangBag)中的错误号
/// </summary>
public enum GangBagErrorId
{
    CreateBag_NotEnoghtSoul = 1,     //灵魂不足
    CreateBag_VipCondition = 2,      //VIP 等级不够
    GetBag_OtherGetCompleted = 3,    //已经领取过此福袋
    GetBag_SenderGetCompleted = 4,   //福袋已被领完
    GetBag_GangBagNotExists = 5,     //福袋不存在
    GetBag_Expired = 6,              //退出帮派惩罚时间内
}
