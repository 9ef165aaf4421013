/// <summary>
/// 特殊活动一次领取多个奖励(CampSpecialMgr.ReqExchangeList)的结果
/// </summary>
public enum CampGetRewardResultExtend
{
    OK,         // 已请求领取
    Empty,      // 没有要领的
    NotReach,   // 有未达成的
}
