/// <summary>
/// 玩家对引导评论窗口的选择，ReqSaveGuideScoreInfoMessage.OperationType 发给服务器
/// </summary>
public enum AppNoticAction
{
    STORE = 1,      // 去评论(打开商店/facebook)
    WEALONG = 2,    // 不再提示
    BET_TIME = 3,   // 以后再说
}
