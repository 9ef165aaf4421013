/// <summary>
/// 限时擂台界面：今天剩余的次数、历史最高连胜(BattlePrepareInfo)和上一个对手。
/// </summary>
public class LimitArenaPanel : PvpModePanel
{
    public BattlePrepareInfo prepareInfo;

    protected override PvpModeMgr ModeMgr
    {
        get { return Singleton<GameManager>.Instance.LimitArenaMgr; }
    }

    /// <summary>
    /// Runs after the shared labels in PvpModePanel.OnInfoChanged, and only while the panel is
    /// open.
    /// </summary>
    protected override void UpdateModeInfo()
    {
        prepareInfo.UpdateLimitArenaInfo();
    }
}
