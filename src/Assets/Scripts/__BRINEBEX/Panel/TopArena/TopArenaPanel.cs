/*
 * Switches between the search and select sub-panels. Opening shows select when TopArenaMgr already
 * has an opponent and search otherwise. An opponent reply to a request, arriving while this panel
 * is open, shows select after the search panel's delay. The manager subscription lives from Awake
 * to OnDestroy.
 */
using UnityEngine;

/// <summary>
/// 巅峰竞技场界面：没有对手时显示搜索对手的面板，搜到对手(稍等 delayShowOpponent 秒)或正与对手对战时显示选择对手队伍的面板；
/// 记录按钮打开战斗记录
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class TopArenaPanel : MonoBehaviour
{
    public TopArenaSearchOpponentPanel searchPanel;
    public TopArenaSelectOpponentPanel selectPanel;
    public UIButton btnRecord;

    private OpenClosePanel _openClosePanel;

    void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        EventDelegate.Add(btnRecord.onClick, OnOpenRecordPanel);
        Singleton<GameManager>.Instance.TopArenaMgr.OpponentInfoReceivedEvent += OnOpponentInfoReceived;
    }

    void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // GameManager can already be destroyed when this runs, for example on quit, and its
        // Instance is then null.
        if (gameMgr != null)
        {
            gameMgr.TopArenaMgr.OpponentInfoReceivedEvent -= OnOpponentInfoReceived;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        if (Singleton<GameManager>.Instance.TopArenaMgr.HasOpponent)
        {
            ShowSelectPanel();
        }
        else
        {
            searchPanel.GetComponent<OpenClosePanel>().OpenPanel();
        }
    }

    private void OnOpponentInfoReceived(bool isRequestOpponent)
    {
        if (_openClosePanel.IsOpened && isRequestOpponent)
        {
            // Unscaled time keeps the delay the same length whatever timeScale is set to.
            Singleton<TimerEventMgr>.Instance.Add(searchPanel.delayShowOpponent, ShowSelectPanel, TimeType.Unscaled);
        }
    }

    private void OnOpenRecordPanel()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.TopArenaRecordsPanel);
    }

    private void ShowSelectPanel()
    {
        searchPanel.GetComponent<OpenClosePanel>().ClosePanel();
        selectPanel.GetComponent<OpenClosePanel>().OpenPanel();
    }
}
