/// <summary>
/// 特殊活动(充值福利、投资返利、老服返利)子面板的基类：返利计划界面按 SubPanelType 打开
/// </summary>
public class CampSpecialBasePanel : CampBasePanel
{
}
