/// <summary>
/// 蝴蝶界面：今天剩余的抢夺次数和上一个对手，有对手时显示双方的蝴蝶数(BattlePrepareInfo)。
/// </summary>
public class ButterflyPanel : PvpModePanel
{
    public BattlePrepareInfo prepareInfo;

    protected override PvpModeMgr ModeMgr
    {
        // UpdateModeInfo reads the current opponent from the butterfly manager through this
        // property.
        get { return Singleton<GameManager>.Instance.ButterflyMgr; }
    }

    protected override void UpdateModeInfo()
    {
        // The prepare info is hidden while there is no current opponent and is refreshed only when
        // one exists.
        prepareInfo.gameObject.SetActive(ModeMgr.CurOpponentInfo != null);
        if (ModeMgr.CurOpponentInfo != null)
        {
            prepareInfo.UpdateButterflyInfo();
        }
    }
}
