/// <summary>
/// 活动系统：主界面的活动按钮按入口类型(CampEntranceType)打开各自的活动界面。
/// </summary>
public class CampMgr : GameSystem
{
    /// <summary>入口类型对应的活动界面</summary>
    public static PanelType GetPanelType(CampEntranceType entranceType)
    {
        switch (entranceType)
        {
            case CampEntranceType.rechargeWelfare:
            case CampEntranceType.zhanlifanli:
            case CampEntranceType.touzifanli:
            case CampEntranceType.laofufanli:
                return PanelType.ChargeActivityPanel;
            case CampEntranceType.LimitCharge:
                return PanelType.LimitChargePanel;
            case CampEntranceType.RechargeLimit:
                return PanelType.RechargeDaysGoldPanel;
            case CampEntranceType.newContinueChargeDay:
            case CampEntranceType.newCountinue:
                return PanelType.NewContinueChargeDayPanel;
            case CampEntranceType.Crush:
                return PanelType.CrushPanel;
            default:
                return PanelType.CampPanel;
        }
    }
}
