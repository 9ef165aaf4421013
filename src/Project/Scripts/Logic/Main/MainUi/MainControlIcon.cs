/*
 * Keeps the rebate-plan entry in step with RechargeWelfareMgr. Each rechargeWelfareIcon event, and
 * each Showtips call, sets the NewRebatePlan unlock state from IsCanShowIcon and then repositions
 * the grid.
 */
using UnityEngine;

public class MainControlIcon : MonoBehaviour 
{
    public UIGrid uiGrid;
    public string fanLi;
    public string LanRan;
    private Transform fanliEffect;
    private Transform lanRanEffect;
    public Transform fanliParent;
    public Transform lanRanParent;

    private void Awake()
    {
        GameManager mGameManager = Singleton<GameManager>.Instance;
        mGameManager.RechargeWelfareMgr.rechargeWelfareIcon += ShowRecharge;
    }
    public void Showtips()
    {
        ShowRecharge();
    }
    void OnDestroy()
    {
        GameManager mGameManager = Singleton<GameManager>.Instance;
        if (mGameManager != null)
        {
            mGameManager.RechargeWelfareMgr.rechargeWelfareIcon -= ShowRecharge;
        }
    }
    private void ShowRecharge()
    {
        SystemUnlockMgr mgr = Singleton<GameManager>.Instance.SystemUnLockMgr;
        GameManager mGameManager = Singleton<GameManager>.Instance;
        // The unlock state comes from IsCanShowIcon every time, so the icon follows the manager's
        // current answer.
        mgr.UpdateSystemUnlockState(SystemType.NewRebatePlan,mGameManager.RechargeWelfareMgr.IsCanShowIcon);
        
        // Re-laid out after the unlock state changes so the other icons close up around the entry.
        uiGrid.Reposition();
    }
}
