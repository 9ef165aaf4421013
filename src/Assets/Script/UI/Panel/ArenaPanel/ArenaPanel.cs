/*
 * Arena panel that redraws from ArenaMgr state. On open it first redraws from whatever data is
 * cached, then asks the server for fresh info; the info-changed event redraws again when that info
 * arrives. Each table keeps a list of row components whose first entry is the template found in
 * the grid at Awake. Rows are cloned as needed and never destroyed, only hidden. Challenge clicks
 * and refusals go through ArenaMgr, and updates that arrive while the panel is closed are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 竞技场界面：打开时向服务器要竞技场信息(同时交上防守队伍)，显示自己的排名、今天剩余的挑战次数、
/// 可以挑战的对手(ArenaOpponent，点击即挑战)和防守记录(ArenaDefendItem)；挑战被拒绝时提示。
/// 两个表格的第一行是模板，行不够时复制它。
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class ArenaPanel : MonoBehaviour
{
    public UILabel labelRank;
    public UILabel labelLeftTimes;
    public UIGrid opponentGrid;
    public UIGrid defendGrid;

    private OpenClosePanel _openClosePanel;
    private List<ArenaOpponent> _opponents = new List<ArenaOpponent>();
    private List<ArenaDefendItem> _defends = new List<ArenaDefendItem>();

    void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        // Passing true finds the template even if it is inactive. Every later row is cloned from
        // this first entry.
        _opponents.Add(opponentGrid.GetComponentInChildren<ArenaOpponent>(true));
        _opponents[0].OnSelectOpponent += OnSelectOpponent;
        _defends.Add(defendGrid.GetComponentInChildren<ArenaDefendItem>(true));

        ArenaMgr arenaMgr = Singleton<GameManager>.Instance.ArenaMgr;
        arenaMgr.OnArenaInfoChangedEvent += OnArenaInfoChanged;
        arenaMgr.OnChallengeRefusedEvent += OnChallengeRefused;
    }

    void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // GameManager may already be gone at teardown, so the handlers are removed only while it
        // exists.
        if (gameMgr != null)
        {
            gameMgr.ArenaMgr.OnArenaInfoChangedEvent -= OnArenaInfoChanged;
            gameMgr.ArenaMgr.OnChallengeRefusedEvent -= OnChallengeRefused;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        OnArenaInfoChanged();
        Singleton<GameManager>.Instance.ArenaMgr.RequestArenaInfo();
    }

    private void OnArenaInfoChanged()
    {
        // A closed panel skips the redraw; the next open redraws from ArenaMgr anyway.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        ArenaMgr arenaMgr = Singleton<GameManager>.Instance.ArenaMgr;
        labelRank.text = string.Format(LanUtil.GetLanStr(2520), arenaMgr.Rank);
        labelLeftTimes.text = string.Format(LanUtil.GetLanStr(45), arenaMgr.LeftTimes);

        List<ArenaOpponentInfo> opponents = arenaMgr.Opponents;
        ShowRows(_opponents, opponents.Count);
        for (int i = 0; i < opponents.Count; i++)
        {
            _opponents[i].RefreshOpponentInfo(opponents[i]);
        }
        List<ArenaDefendInfo> defends = arenaMgr.DefendInfos;
        ShowRows(_defends, defends.Count);
        for (int i = 0; i < defends.Count; i++)
        {
            _defends[i].InitArenaDefendItem(defends[i]);
        }
        opponentGrid.Reposition();
        defendGrid.Reposition();
    }

    // 显示前 count 行(不够时复制第一行)，其余的隐藏
    private void ShowRows<T>(List<T> rows, int count) where T : Component
    {
        while (rows.Count < count)
        {
            // Clones are parented beside the template, so the grid lays them out on Reposition.
            T row = Object.Instantiate(rows[0], rows[0].transform.parent);
            // Only opponent rows carry a click event, so defend rows are cloned with no wiring.
            ArenaOpponent opponent = row as ArenaOpponent;
            if (opponent != null)
            {
                opponent.OnSelectOpponent += OnSelectOpponent;
            }
            rows.Add(row);
        }
        for (int i = 0; i < rows.Count; i++)
        {
            // Example: with 5 rows built and 3 entries, rows 0-2 are shown and 3-4 hidden. With 0
            // entries every row, the template included, is hidden.
            rows[i].gameObject.SetActive(i < count);
        }
    }

    private void OnSelectOpponent(long playerId)
    {
        Singleton<GameManager>.Instance.ArenaMgr.Challenge(playerId);
    }

    private void OnChallengeRefused(int result)
    {
        if (_openClosePanel.IsOpened)
        {
            // Result 1 picks one tip text; any other result picks the other.
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(result == 1 ? 2506 : 2535));
        }
    }
}
