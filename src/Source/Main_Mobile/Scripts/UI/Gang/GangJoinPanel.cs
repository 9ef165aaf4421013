/*
 * Lists joinable gangs one page at a time from GangJoinMgr.JoinableGangList, reusing a pool of
 * JoinableGangInfoItem rows cloned from a hidden template. StartIndex holds the first gang on the
 * page; the page buttons shift it by maxGangCountPerPage, and its setter redraws the page. Opening
 * resets to the first page. List, single-gang and join-result events update rows or show tips only
 * while the sibling OpenClosePanel is open.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class GangJoinPanel : MonoBehaviour
{
	public JoinableGangInfoItem template_GangInfoOnJoinPanel;
	public UIButton createGangBtn;
	public UIGrid grid;
	public UIScrollView scrollView;
	public UIButton prePageBtn;
	public UIButton nextPageBtn;
    public UILabel pageIndexLabel;
	public GameObject noGangToJoinTextObj;

	public UIButton searchBtn;

    /// <summary>
    /// Sets the number of rows per page. It is also the divisor for the page number, so it has to
    /// be above zero.
    /// </summary>
    public int maxGangCountPerPage;

    /// <summary>
    /// _startIndex and _endIndex give the inclusive range of JoinableGangList shown on the current
    /// page. _endIndex is -1 when the list is empty.
    /// </summary>
    private int _startIndex;
    private int _endIndex;

    private UIPlayTween prePageTween;
    private UIPlayTween nextPageTween;

    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// The row pool. Index 0 is the template itself, so the template serves as the first row.
    /// </summary>
    private List<JoinableGangInfoItem> _gangInfoItemList = new List<JoinableGangInfoItem>();

    private int StartIndex
    {
        get
        {
            return _startIndex;
        }
        // Ignores an unchanged value and any value outside 0 to Count-1, so paging past either end
        // does nothing. For example, with 25 gangs and 10 per page, "next" from 20 tries 30 and is
        // rejected. Accepted values redraw the page.
        set
        {
            if (_startIndex == value)
            {
                return;
            }
            else if (value < 0 || value >= Singleton<GameManager>.Instance.GangMgr.GangJoinMgr.JoinableGangList.Count)
            {
                return;
            }

            _startIndex = value;
            UpdateGangInfoList();
        }
    }

    void Awake()
    {
        if (template_GangInfoOnJoinPanel == null
            || grid == null
            || scrollView == null
            || prePageBtn == null
            || nextPageBtn == null
            || pageIndexLabel == null
            || noGangToJoinTextObj == null
            || searchBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        GangJoinMgr joinMgr = Singleton<GameManager>.Instance.GangMgr.GangJoinMgr;
        joinMgr.OnJoinableGangInfoListChangeEvent += UpdateGangInfoList;
        joinMgr.OnJoinableGangInfoChangedEvent += OnJoinableGangInfoChanged;
        joinMgr.OnJoinGangResultEvent += OnJoinGangResult;

        // The template joins the pool hidden, and UpdateGangInfoList reactivates it when a page
        // needs a row.
        _gangInfoItemList.Add(template_GangInfoOnJoinPanel);
        template_GangInfoOnJoinPanel.gameObject.SetActive(false);

        EventDelegate.Add(createGangBtn.onClick, OnCreateGang);
        EventDelegate.Add(prePageBtn.onClick, OnClickPrePage);
        EventDelegate.Add(nextPageBtn.onClick, OnClickNextPage);
		EventDelegate.Add(searchBtn.onClick, OnSearchClick);

        // Caches the page buttons' tweens for UpdatePageState, which plays them forward when a
        // button appears.
        prePageTween = prePageBtn.GetComponent<UIPlayTween>();
        nextPageTween = nextPageBtn.GetComponent<UIPlayTween>();
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.GangMgr.GangJoinMgr.OnJoinableGangInfoListChangeEvent -= UpdateGangInfoList;
            gameMgr.GangMgr.GangJoinMgr.OnJoinableGangInfoChangedEvent -= OnJoinableGangInfoChanged;
            gameMgr.GangMgr.GangJoinMgr.OnJoinGangResultEvent -= OnJoinGangResult;
        }
    }

    /// <summary>
    /// Sets _startIndex directly rather than through StartIndex. The setter would reject 0 on an
    /// empty list and would skip the redraw when the index is already 0, so the redraw is called
    /// explicitly here.
    /// </summary>
    private void OnPanelStartOpen(object param)
    {
        prePageBtn.gameObject.SetActive(false);
        noGangToJoinTextObj.SetActive(true);
        _startIndex = 0;
        UpdateGangInfoList();
    }

    /// <summary>
    /// Shows a tip for each listed result while the panel is open; any other result shows nothing.
    /// On success the message depends on the selected gang's ApplyFlag.
    /// </summary>
    private void OnJoinGangResult(GangOperationResult result)
    {
        if (_openClosePanel.IsOpened == false)
        {
            return;
        }

        switch (result)
        {
            case GangOperationResult.Success:
                GangInfo gangInfo = Singleton<GameManager>.Instance.GangMgr.GangJoinMgr.CurSelectedGang;
                // ApplyFlag: 0-直接加入 1-需审批
                if (gangInfo.ApplyFlag == 1)
                {
                    // 加入帮派申请已发送
                    Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4713));
                }
                else
                {
                    Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4695));
                }
                break;
            case GangOperationResult.AlreadyHasGang:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4606));
                break;
            case GangOperationResult.AlreadyApplyed:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4557));
                break;
            case GangOperationResult.MemberCountExceeded:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4605));
                break;
            case GangOperationResult.PlayerLevelNotEnough:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4614));
                break;
            case GangOperationResult.ApplyerCountExceeded:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4615));
                break;
            case GangOperationResult.GangNotExist:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4558));
                break;
        }
    }

    /// <summary>
    /// Opens the create-gang panel first, then closes this one.
    /// </summary>
    private void OnCreateGang()
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        uiMgr.OpenPanel(PanelType.CreateGangPanel, false);
        uiMgr.ClosePanel(PanelType.GangJoinPanel, false);
    }
    
    /// <summary>
    /// Redraws the current page: page state first, then the inclusive end index clamped to the
    /// list. For example, start 20 with 10 per page and 25 gangs ends at 24 and shows 5 rows.
    /// Existing rows are reused in order, and extra rows are cloned from the template.
    /// </summary>
    private void UpdateGangInfoList()
    {
        if (_openClosePanel.IsOpened == false)
        {
            return;
        }

        UpdatePageState();

        GangJoinMgr joinMgr = Singleton<GameManager>.Instance.GangMgr.GangJoinMgr;
        List<GangInfo> joinableGangList = joinMgr.JoinableGangList;

        int gangCount = joinableGangList.Count;

        _endIndex = _startIndex + maxGangCountPerPage - 1;
        if (_endIndex > gangCount - 1)
        {
            _endIndex = gangCount - 1;
        }

        int createdCount = _gangInfoItemList.Count;
        int itemIndex = 0;
		JoinableGangInfoItem item;

        for (int i = _startIndex; i <= _endIndex; i++)
        {
			if (itemIndex < createdCount)
			{
				item = _gangInfoItemList[itemIndex];
			}
			else
			{
				item = Instantiate<JoinableGangInfoItem>(template_GangInfoOnJoinPanel);
				Transform tr = item.transform;
				// Assigning Transform.parent keeps the world scale, so the template's local scale
				// is copied back onto the clone.
				tr.parent = grid.transform;
				tr.localScale = template_GangInfoOnJoinPanel.transform.localScale;

				_gangInfoItemList.Add(item);
			}
            item.gameObject.SetActive(true);

			item.UpdateGangInfo(joinableGangList[i]);
			itemIndex++;
        }

        // 隐藏列表中未使用的元素
        for (; itemIndex < createdCount; itemIndex++)
        {
            // Leftover rows can only come from the pool as it was before this pass, because clones
            // are created only when they are used.
            _gangInfoItemList[itemIndex].gameObject.SetActive(false);
        }

        // The grid and scroll view are reset after the rows change, so positions match the new
        // set.
        grid.Reposition();
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Searches only the rows shown on the current page, which are the first _endIndex -
    /// _startIndex + 1 entries of the pool. A gang on another page logs a warning in debug builds
    /// and is not updated.
    /// </summary>
    private void OnJoinableGangInfoChanged(GangInfo gangInfo)
    {
        if (_openClosePanel.IsOpened == false)
        {
            return;
        }

        JoinableGangInfoItem item = null;
        int count = _endIndex - _startIndex + 1;
        for (int i = 0; i < count; i++)
        {
            JoinableGangInfoItem temp = _gangInfoItemList[i];
            if (temp.GangId == gangInfo.GangId)
            {
                item = temp;
                break;
            }
        }

        if (item == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Failed to find JoinableGangInfoItem for " + gangInfo.GangId);
            }
            return;
        }

        item.UpdateGangInfo(gangInfo);
    }

    private void OnClickNextPage()
    {
        // Paging goes through the StartIndex setter, which rejects out-of-range values.
        StartIndex += maxGangCountPerPage;
    }

    private void OnClickPrePage()
    {
        StartIndex -= maxGangCountPerPage;
    }

    /// <summary>
    /// The page number is StartIndex / maxGangCountPerPage + 1, for example 20 / 10 + 1 = 3. The
    /// empty-list text appears only on the first page when there are no gangs, and the previous
    /// button appears past the first page. The next button shows only while StartIndex +
    /// maxGangCountPerPage is below the gang count; it is hidden at 20 + 10 against 25.
    /// </summary>
    private void UpdatePageState()
    {
        GangJoinMgr joinMgr = Singleton<GameManager>.Instance.GangMgr.GangJoinMgr;
        int gangCount = joinMgr.JoinableGangList.Count;
        int curPage = StartIndex / maxGangCountPerPage + 1;
        pageIndexLabel.text = string.Format(LanUtil.GetLanStr(4691), curPage);

        if (StartIndex == 0)
        {
            prePageBtn.gameObject.SetActive(false);
            if (gangCount <= 0)
            {
                noGangToJoinTextObj.SetActive(true);
            }
            else
            {
                noGangToJoinTextObj.SetActive(false);
            }
        }
        else
        {
            noGangToJoinTextObj.SetActive(false);
            prePageBtn.gameObject.SetActive(true);
            prePageTween.Play(true);
        }

        if (StartIndex + maxGangCountPerPage >= gangCount)
        {
            nextPageBtn.gameObject.SetActive(false);
        }
        else
        {
            nextPageBtn.gameObject.SetActive(true);
            nextPageTween.Play(true);
        }
    }

    /// <summary>
    /// Opens the gang search panel and uses no instance state.
    /// </summary>
    private static void OnSearchClick()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.JoinGangSearchPanel, false);
    }
}
