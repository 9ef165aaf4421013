/*
 * Displays the joinable gang list held by GangJoinMgr as read-only rows, with each row's join
 * button hidden. Opening the panel requests a new list and then immediately draws whatever list is
 * currently held. The manager's list-change event redraws the rows, but only while the panel is
 * open. Row objects are pooled: clones are added when the list grows, and surplus rows are hidden
 * when it shrinks.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 浏览服务器上的帮派(从帮派设置打开)：每个帮派一行(JoinableGangInfoItem)，已在帮派里，不显示申请按钮；关闭按钮关闭界面。
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class GangListBrowsePanel : MonoBehaviour
{
    public JoinableGangInfoItem template_gangInfo;
    public UIGrid grid;
    public UIButton closeBtn;

    private OpenClosePanel _selfOpenClosePanel;
    private List<JoinableGangInfoItem> _gangInfoItemList = new List<JoinableGangInfoItem>();

    void Awake()
    {
        if (template_gangInfo == null || grid == null || closeBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            // Without the bindings no handlers are attached, and the panel stays empty.
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        Singleton<GameManager>.Instance.GangMgr.GangJoinMgr.OnJoinableGangInfoListChangeEvent += UpdateGangInfoList;
        template_gangInfo.gameObject.SetActive(false);
        EventDelegate.Add(closeBtn.onClick, OnCloseClick);
    }

    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.GangMgr.GangJoinMgr.OnJoinableGangInfoListChangeEvent -= UpdateGangInfoList;
        }
    }

    private void OnPanelStartOpen(object param)
    {
        GangJoinMgr joinMgr = Singleton<GameManager>.Instance.GangMgr.GangJoinMgr;
        // The request is sent before drawing, so the draw right after it shows whatever
        // JoinableGangList holds at that moment.
        joinMgr.RequestJoinableGangList();
        UpdateGangInfoList();
    }

    private void UpdateGangInfoList()
    {
        if (_selfOpenClosePanel.IsOpened == false)
        {
            return;
        }

        List<GangInfo> gangList = Singleton<GameManager>.Instance.GangMgr.GangJoinMgr.JoinableGangList;
        for (int i = 0; i < gangList.Count; i++)
        {
            if (i >= _gangInfoItemList.Count)
            {
                JoinableGangInfoItem newItem = Instantiate<JoinableGangInfoItem>(template_gangInfo, grid.transform);
                _gangInfoItemList.Add(newItem);
            }
            JoinableGangInfoItem item = _gangInfoItemList[i];
            item.gameObject.SetActive(true);
            item.UpdateGangInfo(gangList[i]);
            // This runs after UpdateGangInfo, so the join button ends up off even if
            // UpdateGangInfo turned it on.
            item.joinBtn.gameObject.SetActive(false);
        }
        // Rows past the new count are deactivated, not destroyed, so a later update can reuse
        // them.
        for (int i = gangList.Count; i < _gangInfoItemList.Count; i++)
        {
            _gangInfoItemList[i].gameObject.SetActive(false);
        }
        grid.Reposition();
    }

    private void OnCloseClick()
    {
        _selfOpenClosePanel.ClosePanel();
    }
}
