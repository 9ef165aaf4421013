/// <summary>
/// 活动入口 (界面打开参数的低16位; SystemButton 在面板上选)
/// </summary>
public enum CampEntranceType
{
    None = 0,
    rechargeWelfare,        // 充值福利
    zhanlifanli,            // 战力返利
    touzifanli,             // 投资返利
    laofufanli,             // 老服返利
    LimitCharge,            // 限时充值
    RechargeLimit,          // 充值限购
    newContinueChargeDay,   // 新连续充值天数
    newCountinue,           // 新连续充值
    Crush,                  // 消消乐
    Activity,               // 普通活动(荣耀之城)
}
