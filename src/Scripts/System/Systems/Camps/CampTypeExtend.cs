/// <summary>
/// 特殊活动类型 (CampVoExtend.Type)
/// </summary>
public enum CampTypeExtend
{
    None = 0,
    rechargeWelfare = 1,    // 充值福利
    zhanlifanli = 2,        // 战力返利
    touziFanli = 3,         // 投资返利
    laofufanli = 4,         // 老服返利
    LimitCharge = 5,        // 限时充值
    RechargeLimit = 6,      // 充值限购
    newCountinue = 7,       // 新连续充值
    newRechargeDay = 8,     // 新充值天数
    RechargeDaysGold = 9,   // 充值天数送元宝
}
