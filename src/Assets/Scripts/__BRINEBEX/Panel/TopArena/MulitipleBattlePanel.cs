/*
 * Each time the panel starts opening it shows BattlePrepareMgr's SelfGroup and EnemyGroup, so both
 * must be set before it is opened. The fight button calls TopArenaMgr.Challenge without arguments,
 * and back closes this panel and asks UIManager to reopen the previous one.
 */
using UnityEngine;

/// <summary>
/// 多人出战的战斗准备(巅峰竞技场选好对手的队伍后打开)：双方的队伍(BattlePrepareMgr)，出战按钮向服务器挑战，
/// 返回按钮回到打开它的界面。
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class MulitipleBattlePanel : MonoBehaviour
{
    public FighterGroupShow selfInfoShow;
    public FighterGroupShow enemyInfoShow;
    public UIButton btnFight;
    public UIButton btnBack;

    private OpenClosePanel _openClosePanel;

    void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        EventDelegate.Add(btnFight.onClick, OnFight);
        EventDelegate.Add(btnBack.onClick, OnBack);
    }

    private void OnPanelOpenStart(object param)
    {
        BattlePrepareMgr bpMgr = Singleton<GameManager>.Instance.BattlePrepareMgr;
        selfInfoShow.SetFighterGroup(bpMgr.SelfGroup);
        enemyInfoShow.SetFighterGroup(bpMgr.EnemyGroup);
    }

    private void OnFight()
    {
        Singleton<GameManager>.Instance.TopArenaMgr.Challenge();
    }

    private void OnBack()
    {
        // Closes first, then hands its own OpenClosePanel to OpenPrePanel.
        _openClosePanel.ClosePanel();
        Singleton<UIManager>.Instance.OpenPrePanel(_openClosePanel);
    }
}
