/*
 * Fills the panel when it starts opening, and again on each applied-count change while it is open.
 * Awake wires buttons and events only if all four references are bound. If any is missing, Awake
 * returns early and _openClosePanel stays null.
 */
using UnityEngine;

/// <summary>
/// 帮派战报名(报名阶段)：本帮已报名的人数(帮派战配置的报名人数)，自己报名(GangBattleMgr.RequestApply)，查看本帮报名的成员。
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class GangBattleApplyPanel : MonoBehaviour
{
    #region public member
    public UILabel applyedNum;
    public UIButton applyBtn;
    public UIButton applyedInfoBtn;
    public UIButton closeBtn;
    #endregion
    #region private member
    private OpenClosePanel _openClosePanel;
    #endregion
    #region mono
    void Awake()
    {
        if (applyedNum == null
            || applyBtn == null
            || applyedInfoBtn == null
            || closeBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("GangBattleApplyPanel component not bind!");
            }
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        EventDelegate.Add(applyBtn.onClick, OnApplyClick);
        EventDelegate.Add(applyedInfoBtn.onClick, OnApplyedInfoClick);
        EventDelegate.Add(closeBtn.onClick, OnCloseClick);

        // Subscribed in Awake and removed in OnDestroy, so the panel hears changes even while
        // closed; OnApplyedChanged filters those out.
        Singleton<GameManager>.Instance.GangBattleMgr.ApplyedFightTimesChangedEvent += OnApplyedChanged;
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
            gameMgr.GangBattleMgr.ApplyedFightTimesChangedEvent -= OnApplyedChanged;
        }
    }
    #endregion
    #region notification
    private void OnPanelOpenStart(object param)
    {
        UpdateApplyInfo();
    }

    private void OnApplyedChanged()
    {
        // A closed panel skips the refresh; the next open redraws it.
        if (!_openClosePanel.IsOpened)
            return;

        UpdateApplyInfo();
    }

    private void UpdateApplyInfo()
    {
        GangBattleMgr gangBattleMgr = Singleton<GameManager>.Instance.GangBattleMgr;
        // Shows the applied count over the configured registration number, for example 12/30.
        applyedNum.text = string.Format("{0}/{1}", gangBattleMgr.ApplyedInfos.Count, GangBattleMgr.GetGangBattleSetting().RegistrationNum);
        // Apply is clickable only during the Apply period and before this player has applied.
        applyBtn.isEnabled = gangBattleMgr.BattlePeriod == GangBattleMgr.Period.Apply && !gangBattleMgr.IsApplyed;
    }
    #endregion
    #region action
    private void OnApplyClick()
    {
        Singleton<GameManager>.Instance.GangBattleMgr.RequestApply();
    }

    private void OnApplyedInfoClick()
    {
        // Passes true, the same flag GangBattleInfoPanel uses for its own gang's member list.
        Singleton<UIManager>.Instance.OpenPanel(PanelType.GangBattleApplyedInfoPanel, false, true);
    }

    private void OnCloseClick()
    {
        // Closing goes through OpenClosePanel, which raises its own close events.
        _openClosePanel.Close();
    }
    #endregion
}
