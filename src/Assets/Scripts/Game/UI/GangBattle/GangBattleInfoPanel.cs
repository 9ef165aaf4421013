/*
 * Refreshes all five labels when the panel starts opening and, while it is open, whenever
 * GangBattleMgr raises InitEvent or ScoreAndRankChangedEvent. Awake binds nothing unless all eight
 * references are set. The two member-list buttons open the same panel and differ only in the last
 * flag.
 */
using UnityEngine;

/// <summary>
/// 帮派战信息(准备、结束阶段)：帮派战的阶段，本帮和对手帮派，本帮的积分和排名(GangBattleMgr)，查看双方报名的成员。
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class GangBattleInfoPanel : MonoBehaviour
{
    #region public member
    public UILabel periodLab;
    public UILabel selfGangLab;
    public UILabel opponentGangLab;
    public UILabel scoreLab;
    public UILabel rankLab;
    public UIButton selfApplyedBtn;
    public UIButton opponentApplyedBtn;
    public UIButton closeBtn;
    #endregion
    #region private member
    private OpenClosePanel _openClosePanel;
    #endregion
    #region mono
    void Awake()
    {
        if (periodLab == null
            || selfGangLab == null
            || opponentGangLab == null
            || scoreLab == null
            || rankLab == null
            || selfApplyedBtn == null
            || opponentApplyedBtn == null
            || closeBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("GangBattleInfoPanel component not bind!");
            }
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        EventDelegate.Add(selfApplyedBtn.onClick, OnSelfApplyedClick);
        EventDelegate.Add(opponentApplyedBtn.onClick, OnOpponentApplyedClick);
        EventDelegate.Add(closeBtn.onClick, OnCloseClick);

        GangBattleMgr gangBattleMgr = Singleton<GameManager>.Instance.GangBattleMgr;
        gangBattleMgr.InitEvent += OnGangBattleChanged;
        // Both events share one handler that redraws everything.
        gangBattleMgr.ScoreAndRankChangedEvent += OnGangBattleChanged;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            // Unsubscribes only if GameManager still exists.
            gameMgr.GangBattleMgr.InitEvent -= OnGangBattleChanged;
            gameMgr.GangBattleMgr.ScoreAndRankChangedEvent -= OnGangBattleChanged;
        }
    }
    #endregion
    #region notification
    private void OnPanelOpenStart(object param)
    {
        UpdateGangBattleInfo();
    }

    private void OnGangBattleChanged()
    {
        // Changes made while the panel is closed are ignored; OnPanelOpenStart redraws on the next
        // open.
        if (!_openClosePanel.IsOpened)
            return;

        UpdateGangBattleInfo();
    }

    private void UpdateGangBattleInfo()
    {
        GangBattleMgr gangBattleMgr = Singleton<GameManager>.Instance.GangBattleMgr;
        // The text id is 4545 plus the period's enum value, so the Period order must match the
        // text table; value 2 reads text 4547.
        periodLab.text = LanUtil.GetLanStr(4545 + (int)gangBattleMgr.BattlePeriod); // 报名、准备、战斗、结束的说明
        // Text 4544 is a format that takes the gang name then its level, used for both gangs.
        selfGangLab.text = string.Format(LanUtil.GetLanStr(4544), gangBattleMgr.SelfGangBaseInfo.GangName, gangBattleMgr.SelfGangBaseInfo.GangLevel);
        opponentGangLab.text = string.Format(LanUtil.GetLanStr(4544), gangBattleMgr.OpponentGangBaseInfo.GangName, gangBattleMgr.OpponentGangBaseInfo.GangLevel);
        scoreLab.text = gangBattleMgr.Score.ToString();
        // Score and rank print as raw integers with no formatting.
        rankLab.text = gangBattleMgr.Rank.ToString();
    }
    #endregion
    #region action
    private void OnSelfApplyedClick()
    {
        // true opens the member list of this player's gang.
        Singleton<UIManager>.Instance.OpenPanel(PanelType.GangBattleApplyedInfoPanel, false, true);
    }

    private void OnOpponentApplyedClick()
    {
        // false opens the member list of the opponent gang.
        Singleton<UIManager>.Instance.OpenPanel(PanelType.GangBattleApplyedInfoPanel, false, false);
    }

    private void OnCloseClick()
    {
        _openClosePanel.Close();
    }
    #endregion
}
