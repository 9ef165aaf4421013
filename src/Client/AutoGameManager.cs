/// <summary>
/// 自动化跑游戏：打开时(Global.AUTO_GAME，GameSubPackManager.isAutoGame 设置)各面板的 AutoGame() 自动往下操作。
/// </summary>
public class AutoGameManager : Singleton<AutoGameManager>
{
    public bool IsAutoGame
    {
        get { return Global.AUTO_GAME; }
    }
}
