/*
 * Searches for a joinable gang by its numeric id and lets the player join it or apply to it.
 * OnSearch checks the input and sends a request through GangJoinMgr. The answer arrives through
 * the OnGangSearchResult event, which switches between the not-found and content views and fills
 * the content with UpdateGangInfo. UpdateGangInfo also stores _gangId, which the join button uses.
 * OnJoinGangResult either shows the applied state or closes the panel after a direct join.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class JoinableGangSearchPanel : MonoBehaviour
{
    public UIInput gangIdInput = null;
    public UIButton searchBtn = null;
    public UIButton backBtn = null;
    public GameObject nothingObj = null;
    public GameObject contentObj = null;
    public GameObject noticeObj = null;
    public UIButton joinBtn = null;
    public UILabel joinBtnText = null;
    public Transform alreadyApplyIcon = null;
    public GangFlagInfo gangFlag = null;
    public UILabel gangNameAndMemberCountLab = null;
    public UILabel queryIdLab = null;
    public UILabel gangNotice = null;

    /// <summary>
    /// Set only by UpdateGangInfo; it stays 0 until a search result has been shown.
    /// </summary>
    private long _gangId = 0;
    private OpenClosePanel _openClose;
    private void Awake()
    {
        if (null == gangIdInput || null == searchBtn || null == nothingObj || null == contentObj || null == noticeObj
            || null == joinBtn || null == joinBtnText || null == alreadyApplyIcon || null == gangFlag
            || null == gangNameAndMemberCountLab || null == gangNotice || null == queryIdLab)
        {
            if (Global.DEBUG) Debug.LogWarning("GangSearchPanel bind error!");
            // On this early return no button or manager event is wired, so the panel does nothing.
            return;
        }

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStartPanel;

        EventDelegate.Add(searchBtn.onClick, OnSearch);
        EventDelegate.Add(joinBtn.onClick, OnJoinClick);
        EventDelegate.Add(backBtn.onClick, OnBackClick);
        GangJoinMgr joinMgr = GameManager.Instance.GangMgr.GangJoinMgr;
        joinMgr.OnJoinableGangSearchResultEvent += OnGangSearchResult;
        joinMgr.OnJoinGangResultEvent += OnJoinGangResult;
    }

    private void OnDestroy()
    {
        GameManager gameManager = GameManager.Instance;
        if (null != gameManager)
        {
            gameManager.GangMgr.GangJoinMgr.OnJoinableGangSearchResultEvent -= OnGangSearchResult;
            gameManager.GangMgr.GangJoinMgr.OnJoinGangResultEvent -= OnJoinGangResult;
        }
    }

    private void OnOpenStartPanel(object param)
    {
        // Each opening resets to the notice view and hides any earlier result.
        nothingObj.SetActive(false);
        contentObj.SetActive(false);
        noticeObj.SetActive(true);
    }

    private void OnSearch()
    {
        string input = gangIdInput.value.Trim();
        //整数正则表达式
        if (Regex.IsMatch(input, @"^[1-9][0-9]*$"))
        {
            // A digit string larger than long.MaxValue, such as 99999999999999999999, makes
            // Convert.ToInt64 throw OverflowException.
            long gangId = Convert.ToInt64(input);
            GameManager.Instance.GangMgr.GangJoinMgr.ReqJoinableGangInfoById(gangId);
        }
        else
        {
            //输入格式错误
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4864), null);
        }
    }

    //公会搜索结果
    private void OnGangSearchResult(GangInfo gangInfo)
    {
        // The notice is hidden as soon as any answer arrives; a null gangInfo means no gang was
        // found.
        noticeObj.SetActive(false);
        if (null == gangInfo)
        {
            nothingObj.SetActive(true);
            contentObj.SetActive(false);
        }
        else
        {
            //有公会
            nothingObj.SetActive(false);
            contentObj.SetActive(true);
            UpdateGangInfo(gangInfo);
        }
    }

    //显示公会信息
    private void UpdateGangInfo(GangInfo gangInfo)
    {
        // Both buttons are hidden first, and the branch below shows exactly one of them.
        _gangId = gangInfo.GangId;
        joinBtn.gameObject.SetActive(false);
        alreadyApplyIcon.gameObject.SetActive(false);

        gangFlag.Init(gangInfo.Flag);
        // The shared builder is cleared before each use; ToString copies the text out before the
        // next reuse.
        StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        // The member cap comes from the gang level and is shown next to the current member count.
        int maxNum = GameManager.Instance.GangLevelMgr.GetMaxGangMemberNum(gangInfo.GangLevel);
        gangNameAndMemberCountLab.text = sb.AppendFormat(LanUtil.GetLanStr(4859), gangInfo.Name, gangInfo.GangLevel, gangInfo.Num, maxNum).ToString();

        sb.Clear();
        queryIdLab.text = sb.AppendFormat(LanUtil.GetLanStr(4865), gangInfo.QueryId).ToString();

        gangNotice.text = gangInfo.Notice;
        // Applyed == 1 means a request is already pending. Any other value shows the join button,
        // labeled 4623 when approval is needed and 4624 otherwise.
        if (gangInfo.Applyed == 1)
        {
            alreadyApplyIcon.gameObject.SetActive(true);
            joinBtn.gameObject.SetActive(false);
        }
        else
        {
            alreadyApplyIcon.gameObject.SetActive(false);
            joinBtn.gameObject.SetActive(true);
            if (gangInfo.ApplyFlag == (int)GangJoinNeedApplyFlag.Need)
            {
                joinBtnText.text = LanUtil.GetLanStr(4623);
            }
            else
            {
                joinBtnText.text = LanUtil.GetLanStr(4624);
            }
        }
    }

    private void OnJoinClick()
    {
        GangJoinMgr gangJoinMgr = GameManager.Instance.GangMgr.GangJoinMgr;
        // The view is redrawn from GetJoinableGangInfo only when ApplyJoinGang returns true; on
        // false the panel stays unchanged.
        if (gangJoinMgr.ApplyJoinGang(_gangId))
        {
            UpdateGangInfo(gangJoinMgr.GetJoinableGangInfo(_gangId));
        }
    }

    private void OnJoinGangResult(GangOperationResult result)
    {
        // Results that arrive while the panel is closed are ignored.
        if (!_openClose.IsOpened)
        {
            return;
        }

        // Results other than OK show nothing in this panel.
        if (result == GangOperationResult.OK)
        {
            //看看成功后，是加入了还是申请
            GangInfo gangInfo = GameManager.Instance.GangMgr.GangJoinMgr.CurSelectedGang;
            // CurSelectedGang decides the outcome. A gang that needs approval is redrawn in its
            // applied state; otherwise the player has joined, so the panel closes.
            if (gangInfo.ApplyFlag == (int)GangJoinNeedApplyFlag.Need)
            {
                UpdateGangInfo(gangInfo); // 已申请
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4713), null);
            }
            else
            {
                //加入公会
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4695), null);
                _openClose.Close(false);
            }
        }
    }

    private void OnBackClick()
    {
        _openClose.Close(false);
    }
}
