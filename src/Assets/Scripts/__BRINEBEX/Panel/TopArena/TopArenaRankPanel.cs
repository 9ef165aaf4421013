/*
 * Keeps a pool of row labels in sync with TopArenaMgr.RankList: opening requests a fresh list and
 * draws the cached one at once, and every RankListChangedEvent redraws while the panel is open.
 * Rows are cloned from the hidden template on demand, reused by index and hidden when the list
 * shrinks.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 巅峰竞技场排行榜(搜索对手界面的排行按钮打开)：服务器发来的玩家按积分从高到低一人一行(名次、名字、段位、积分)；关闭按钮关闭界面。
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class TopArenaRankPanel : MonoBehaviour
{
    public UILabel template_rank;
    public UIGrid grid;
    public UIButton btnClose;

    private OpenClosePanel _openClosePanel;
    private List<UILabel> _rankList = new List<UILabel>();

    void Awake()
    {
        if (template_rank == null || grid == null || btnClose == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("TopArenaRankPanel component not bind");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        Singleton<GameManager>.Instance.TopArenaMgr.RankListChangedEvent += UpdateRankList;
        // Hidden so the template never shows as a row; its clones also start inactive and are
        // activated in UpdateRankList.
        template_rank.gameObject.SetActive(false);
        EventDelegate.Add(btnClose.onClick, OnClose);
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }

        // The manager may already be gone, e.g. on quit, when Instance returns null.
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.TopArenaMgr.RankListChangedEvent -= UpdateRankList;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        Singleton<GameManager>.Instance.TopArenaMgr.RequestRankList();
        UpdateRankList();
    }

    private void UpdateRankList()
    {
        // Events arriving while the panel is closed are ignored; the next open redraws anyway.
        if (!_openClosePanel.IsOpened) return;

        List<TopArenaFightersInfo> rankList = Singleton<GameManager>.Instance.TopArenaMgr.RankList;
        for (int i = 0; i < rankList.Count; i++)
        {
            if (i >= _rankList.Count)
            {
                _rankList.Add(Instantiate<UILabel>(template_rank, grid.transform));
            }
            TopArenaFightersInfo info = rankList[i];
            _rankList[i].gameObject.SetActive(true);
            // The rank is the list position plus one, so entry 0 shows rank 1; the grade number is
            // turned into its level name.
            _rankList[i].text = string.Format(LanUtil.GetLanStr(104561), i + 1, info.PlayerName, LanUtil.GetLanStr(TopArenaMgr.GetTopArenaConfig(info.Grade).LevelName), info.Score);
        }
        for (int i = rankList.Count; i < _rankList.Count; i++)
        {
            _rankList[i].gameObject.SetActive(false);
        }
        grid.Reposition();
    }

    private void OnClose()
    {
        _openClosePanel.ClosePanel();
    }
}
