/// <summary>
/// 武道会界面：今天剩余的次数、积分、今天的胜负场数和上一个对手。
/// </summary>
public class WarriorsPanel : PvpModePanel
{
    public UILabel labelScore;
    public UILabel labelBattleTimes;

    /// <summary>
    /// Supplies the warriors manager to the shared PvpModePanel base.
    /// </summary>
    protected override PvpModeMgr ModeMgr
    {
        get { return Singleton<GameManager>.Instance.WarriorsMgr; }
    }

    /// <summary>
    /// Formats localized string 104507 with CurScore, and 104522 with the win and lose counts from
    /// GetCurBattleTimes.
    /// </summary>
    protected override void UpdateModeInfo()
    {
        WarriorsMgr warriorsMgr = Singleton<GameManager>.Instance.WarriorsMgr;
        labelScore.text = string.Format(LanUtil.GetLanStr(104507), warriorsMgr.CurScore);
        WarriorsMgr.BattleTimes battleTimes = warriorsMgr.GetCurBattleTimes();
        labelBattleTimes.text = string.Format(LanUtil.GetLanStr(104522), battleTimes.win, battleTimes.lose);
    }
}
