/*
 * Shows a menu of gang actions. The captain settings and apply-handling buttons are shown or
 * hidden to match what the player's gang role allows. They are refreshed when the panel starts to
 * open, and when gang details or the player's own job change while the panel is open. Each action
 * button first closes this panel and then opens a target panel. Exiting the gang first asks for
 * confirmation, and only a yes answer calls GangMgr.ExitGang.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GangSettingPanel : MonoBehaviour
{
    public UIButton gangBrowseBtn;
    public UIButton dealApplyBtn;
    public UIButton gangLogBtn;
    public UIButton captainSettingBtn;
    public UIButton exitGangBtn;
    public UIGrid gangSettingGrid;

    private OpenClosePanel _openClosePanel;

    void Awake()
    {
        // Any missing binding makes Awake return before _openClosePanel is assigned and before any
        // subscription, so the panel does nothing.
        if (gangBrowseBtn == null || dealApplyBtn == null || gangLogBtn == null ||
            captainSettingBtn == null || exitGangBtn == null || gangSettingGrid == null)
        {
            if (Global.DEBUG)
                Debug.LogError("Components not bind properly!");

            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        gangMgr.OnGangDetailChangeEvent += OnGangDetailInfoChanged;
        gangMgr.OnSelfJobChangedEvent += OnSelfJobChanged;

		EventDelegate.Add(gangBrowseBtn.onClick, OnGangBrowseClick);
        EventDelegate.Add(dealApplyBtn.onClick, OnDealApply);
        EventDelegate.Add(gangLogBtn.onClick, OnGangLogClick);
        EventDelegate.Add(captainSettingBtn.onClick, OnCaptainSettingClick);
        EventDelegate.Add(exitGangBtn.onClick, OnExitGangClick);
    }

    void OnDestroy()
    {
        // _openClosePanel is null when Awake returned early on a missing binding, so this guard
        // avoids a null dereference.
        if (_openClosePanel != null)
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.GangMgr.OnGangDetailChangeEvent -= OnGangDetailInfoChanged;
            gameMgr.GangMgr.OnSelfJobChangedEvent -= OnSelfJobChanged;
        }
    }

    void OnPanelStartOpen(object param)
    {
        UpdateGangAuthority();
    }

    void OnGangDetailInfoChanged()
    {
        // Changes that arrive while the panel is closed are skipped, because OnPanelStartOpen
        // refreshes the buttons on the next open anyway.
        if (!_openClosePanel.IsOpened)
            return;

        UpdateGangAuthority();
    }

    void OnSelfJobChanged()
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpdateGangAuthority();
    }

    /// <summary>
    /// Each button's current activeSelf is compared with the state GangManager now wants. A button
    /// is toggled only when the two differ. For example, if the player just became captain while
    /// the button is hidden, it is shown and updateGrid becomes true.
    /// </summary>
    void UpdateGangAuthority()
    {
        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;

        bool updateGrid = false;
        bool orgStateisCaptain = captainSettingBtn.gameObject.activeSelf;
        bool captainState = gangMgr.SelfIsCaptain();
        if (captainState != orgStateisCaptain)
        {
            captainSettingBtn.gameObject.SetActive(captainState);
            updateGrid = true;
        }

        bool orgStateIsDealApplyer = dealApplyBtn.gameObject.activeSelf;
        bool dealApplyerState = gangMgr.CanDealApplyer();
        if (dealApplyerState != orgStateIsDealApplyer)
        {
            dealApplyBtn.gameObject.SetActive(dealApplyerState);
            updateGrid = true;
        }

        // Reposition runs only when at least one button changed visibility, so the grid closes or
        // opens gaps without re-laying out on every refresh.
        if (updateGrid)
            gangSettingGrid.Reposition();
    }

    void OnGangBrowseClick()
    {
        _openClosePanel.Close(false);
        Singleton<UIManager>.Instance.OpenPanel(PanelType.GangListBrowsePanel, false);
    }

    void OnDealApply()
    {
        _openClosePanel.Close(false);
        Singleton<UIManager>.Instance.OpenPanel(PanelType.GangApplyListPanel, false);
    }

    void OnGangLogClick()
    {
        _openClosePanel.Close(false);
        Singleton<UIManager>.Instance.OpenPanel(PanelType.GangLogPanel, false);
    }

    void OnCaptainSettingClick()
    {
        _openClosePanel.Close(false);
        Singleton<UIManager>.Instance.OpenPanel(PanelType.CaptainSettingPanel, false);
    }

    void OnExitGangClick()
    {
        _openClosePanel.Close(false);
        // The menu closes before the confirmation opens. OnExitGang receives the answer, and a no
        // answer leaves gang membership unchanged.
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(4626), OnExitGang);
    }

    void OnExitGang(bool yesOrNo)
    {
        if (!yesOrNo)
            return;

        Singleton<GameManager>.Instance.GangMgr.ExitGang();
    }
}
