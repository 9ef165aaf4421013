/*
 * Lists pending gang join applications in a pooled UIGrid, one GangApplyerInfoPanel row per
 * applicant, and offers a refuse-all button. In Awake the panel subscribes to the GangApplyerMgr
 * events, so list changes, results of handling an application and arrivals of applicant details
 * all come back here. The rows are rebuilt whenever the panel starts opening. Every handler
 * returns early while the OpenClosePanel is not opened, so updates that arrive while the panel is
 * hidden are dropped and the rebuild on open catches up.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class GangApplyListPanel : MonoBehaviour
{
    public GangApplyerInfoPanel template_Info;
    public UIGrid grid;
    public UIScrollView scrollView;
    public UIButton closeBtn;
    public UIButton allRefuseBtn;

    private OpenClosePanel _selfOpenClosePanel;

    /// <summary>
    /// The template itself is stored at index 0 and reused as the first row. The pool grows but
    /// never shrinks, and rows that are not needed are only deactivated.
    /// </summary>
    private List<GangApplyerInfoPanel> _applyerInfoPanelList = new List<GangApplyerInfoPanel>();

    private void Awake()
    {
        // If a binding is missing, Awake stops before subscribing to anything, so the panel then
        // receives no events or clicks.
        if (template_Info == null || grid == null || scrollView == null || closeBtn == null || allRefuseBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        GangApplyerMgr mgr = Singleton<GameManager>.Instance.GangMgr.GangApplyerMgr;
        mgr.OnDealApplyResultEvent += OnDealApplyResult;
        mgr.OnApplyerListChangeEvent += UpdateApplyerList;
        mgr.ApplyerDetailUpdateEvent += OnApplyerDetailUpdate;

        EventDelegate.Add(closeBtn.onClick, OnCloseClick);
        EventDelegate.Add(allRefuseBtn.onClick, OnRefuseAllClick);

        // The template stays hidden until UpdateApplyerList activates it for the first applicant.
        _applyerInfoPanelList.Add(template_Info);
        template_Info.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }

        // Unsubscribing from the manager events is skipped when the GameManager instance is null.
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            GangApplyerMgr mgr = gameMgr.GangMgr.GangApplyerMgr;
            mgr.OnDealApplyResultEvent -= OnDealApplyResult;
            mgr.OnApplyerListChangeEvent -= UpdateApplyerList;
            mgr.ApplyerDetailUpdateEvent -= OnApplyerDetailUpdate;
        }
    }

    private void OnPanelStartOpen(object param)
    {
        UpdateApplyerList();
    }

    private void OnCloseClick()
    {
        _selfOpenClosePanel.ClosePanel();
    }

    private void OnRefuseAllClick()
    {
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(4716), OnRefuseAllConfirm, null);
    }

    private void OnRefuseAllConfirm(bool isYes)
    {
        if (isYes)
        {
            GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
            // -1 is passed in place of a player id for the refuse-all request.
            gangMgr.GangApplyerMgr.DealApplyer(false, -1);
        }
    }

    /// <summary>
    /// Only reports the outcome as a tip; the rows are rebuilt by UpdateApplyerList when the
    /// manager raises its list-change event. NoLimit also closes this panel.
    /// </summary>
    private void OnDealApplyResult(GangOperationResult result, long gangId)
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        switch (result)
        {
            case GangOperationResult.Success:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4602), null);
                break;
            case GangOperationResult.NoLimit:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4603), null);
                _selfOpenClosePanel.ClosePanel();
                break;
            case GangOperationResult.PlayerNotExist:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4604), null);
                break;
            case GangOperationResult.MemberCountExceeded:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4605), null);
                break;
            case GangOperationResult.AlreadyHasGang:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4606), null);
                break;
            case GangOperationResult.PlayerLevelNotEnough:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4614), null);
                break;
            default:
                break;
        }

        grid.Reposition();
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Opens the other-player panel only when the manager already holds a detail for that id; a
    /// null detail does nothing.
    /// </summary>
    private void OnApplyerDetailUpdate(long playerId)
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        ApplyerDetail detail = Singleton<GameManager>.Instance.GangMgr.GangApplyerMgr.GetApplyerDetail(playerId);
        if (detail != null)
        {
            OtherPlayerInfo.PlayerInfo info = new OtherPlayerInfo.PlayerInfo(SystemType.Gang, playerId);
            Singleton<UIManager>.Instance.OpenPanel(PanelType.OtherPlayerInfoPanel, false, info);
        }
    }

    private void UpdateApplyerList()
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        GangApplyerMgr gangApplyerMgr = Singleton<GameManager>.Instance.GangMgr.GangApplyerMgr;
        List<GangApplyerInfo> applyerInfoList = gangApplyerMgr.ApplyerInfoList;
        // Captured before the loop so that rows created inside it are not hidden by the second
        // loop. Example: with 3 pooled rows and 5 applicants, rows 0-2 are reused and 2 are
        // instantiated; with 1 applicant, rows 1 and 2 are deactivated.
        int itemCount = _applyerInfoPanelList.Count;
        GangApplyerInfoPanel applyerInfoPanel;
        int i;
        for (i = 0; i < applyerInfoList.Count; i++)
        {
            GangApplyerInfo applyInfo = applyerInfoList[i];
            if (i < itemCount)
            {
                applyerInfoPanel = _applyerInfoPanelList[i];
            }
            else
            {
                applyerInfoPanel = GameObject.Instantiate(template_Info) as GangApplyerInfoPanel;
                Transform trans = applyerInfoPanel.transform;
                // Copying the template's local scale keeps the clone the same size after it is
                // parented under the grid.
                trans.parent = grid.transform;
                trans.localScale = template_Info.transform.localScale;

                _applyerInfoPanelList.Add(applyerInfoPanel);
            }

            applyerInfoPanel.gameObject.SetActive(true);

            applyerInfoPanel.UpdateInfo(applyInfo);
        }

        for (; i < itemCount; i++)
        {
            _applyerInfoPanelList[i].gameObject.SetActive(false);
        }

        // Refuse-all is disabled when there are no applicants.
        allRefuseBtn.isEnabled = applyerInfoList.Count > 0;

        grid.Reposition();
        scrollView.ResetPosition();
    }
}
