/*
 * Lets the player pick another gang member and assign that member a job. Awake builds a fixed
 * column of job labels for jobs 2 through LOWEST_JOB. The member column is rebuilt from
 * GangManager's gang detail on each open, and whenever that detail changes while the panel is
 * open. The selection is held as a player id rather than a list index, so it survives a rebuild. A
 * job click sends the selected id together with a job number derived from the clicked label's
 * position.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 帮主设置：任命成员的职位。点成员列表(名字、职位)中的一个成员选中他，再点一个职位(副帮主 2 到普通成员 10)
/// 任命他(GangManager.SetMemberJob)；帮派详情到达时列表随之更新。
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class CaptainSettingPanel : MonoBehaviour
{
    /// <summary>
    /// Job labels run from 2 up to this value; no job below 2 is offered here.
    /// </summary>
    const int LOWEST_JOB = 10;

    public UIGrid memberGrid;
    public UILabel template_member;
    public UIGrid jobGrid;
    public UILabel template_job;
    public UIButton closeBtn;

    private OpenClosePanel _openClosePanel;
    private List<UILabel> _memberItemList = new List<UILabel>();
    private List<GameObject> _jobItemList = new List<GameObject>();
    private List<GangMemberInfo> _memberList = new List<GangMemberInfo>();
    /// <summary>
    /// 0 means no member is selected; OnJobClick ignores clicks until a member is chosen.
    /// </summary>
    private long _selectedPlayerId;

    void Awake()
    {
        if (memberGrid == null || template_member == null || jobGrid == null || template_job == null || closeBtn == null)
        {
            if (Global.DEBUG)
                Debug.LogError("Components not bind properly!");

            // Returning here leaves _openClosePanel null and no handlers subscribed, so the panel
            // never fills; OnDestroy checks for that null.
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        Singleton<GameManager>.Instance.GangMgr.OnGangDetailChangeEvent += OnGangDetailInfoChanged;
        EventDelegate.Add(closeBtn.onClick, OnCloseClick);

        template_member.gameObject.SetActive(false);
        template_job.gameObject.SetActive(false);
        for (int job = 2; job <= LOWEST_JOB; job++)
        {
            GameObject item = NGUITools.AddChild(jobGrid.gameObject, template_job.gameObject);
            // Text id is 4631 plus the job number, the same mapping the member rows use; for
            // example, job 2 shows string 4633.
            item.GetComponent<UILabel>().text = LanUtil.GetLanStr(4631 + job); // 职位名(4632 帮主……)
            item.SetActive(true);
            // Labels are added in job order, and OnJobClick relies on that order to recover the
            // job from IndexOf.
            UIEventListener.Get(item).onClick = OnJobClick;
            _jobItemList.Add(item);
        }
        jobGrid.Reposition();
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
            gameMgr.GangMgr.OnGangDetailChangeEvent -= OnGangDetailInfoChanged;
    }

    void OnPanelStartOpen(object param)
    {
        _selectedPlayerId = 0;
        UpdateMemberList();
    }

    void OnGangDetailInfoChanged()
    {
        // Updates that arrive while the panel is closed are skipped; the next open rebuilds the
        // list anyway.
        if (!_openClosePanel.IsOpened)
            return;

        UpdateMemberList();
    }

    // 除自己以外的成员
    void UpdateMemberList()
    {
        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        // The player's own entry is filtered out. FindAll builds a new list, so indexes in
        // _memberList line up with the visible rows.
        _memberList = gangMgr.GangDetail.GetMembers().FindAll(member => member.PlayerId != gangMgr.SelfMemberInfo.PlayerId);
        for (int i = 0; i < _memberList.Count; i++)
        {
            if (i == _memberItemList.Count)
            {
                UILabel item = NGUITools.AddChild(memberGrid.gameObject, template_member.gameObject).GetComponent<UILabel>();
                UIEventListener.Get(item.gameObject).onClick = OnMemberClick;
                _memberItemList.Add(item);
            }
            GangMemberInfo member = _memberList[i];
            _memberItemList[i].text = member.Name + " " + LanUtil.GetLanStr(4631 + member.Job);
            // Rows are recolored on every rebuild, so the selected member stays yellow after a
            // refresh as long as their player id is still in the list.
            _memberItemList[i].color = member.PlayerId == _selectedPlayerId ? Color.yellow : Color.white;
            _memberItemList[i].gameObject.SetActive(true);
        }
        // Rows beyond the current member count are hidden rather than destroyed, so they can be
        // reused later.
        for (int i = _memberList.Count; i < _memberItemList.Count; i++)
        {
            _memberItemList[i].gameObject.SetActive(false);
        }
        memberGrid.Reposition();
    }

    void OnMemberClick(GameObject go)
    {
        // The row index from IndexOf maps directly into _memberList because UpdateMemberList fills
        // both in the same order.
        _selectedPlayerId = _memberList[_memberItemList.IndexOf(go.GetComponent<UILabel>())].PlayerId;
        UpdateMemberList();
    }

    void OnJobClick(GameObject go)
    {
        if (_selectedPlayerId == 0)
            return;

        // The job is the label's position plus 2; for example, the third label (index 2) assigns
        // job 4. The list is not refreshed here; it changes only when OnGangDetailChangeEvent
        // fires.
        Singleton<GameManager>.Instance.GangMgr.SetMemberJob(_selectedPlayerId, _jobItemList.IndexOf(go) + 2);
    }

    void OnCloseClick()
    {
        _openClosePanel.Close(false);
    }
}
