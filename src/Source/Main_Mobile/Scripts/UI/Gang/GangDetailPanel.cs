/*
 * Drives the gang detail window. It fills labels for the gang's name and level, level experience,
 * flag and notice, worship count, activity and member count, and shows members in a recycled
 * scroll list. Data comes from GangManager and GangLevelMgr through singletons: Awake subscribes
 * to their change events and OnDestroy removes those subscriptions. Most handlers first check the
 * sibling OpenClosePanel's IsOpened, so a closed panel ignores updates and is rebuilt by
 * OnGangDetailInfoChanged when it starts opening. UIWrapContent pools the member rows, and
 * _memberList mirrors its items so a row can be filled by wrap index or found by player id.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 帮派详情面板
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class GangDetailPanel : MonoBehaviour
{
    public GangFlagInfo gangFlag;
    public UILabel gangNotice;
    public UILabel gangNameLab;
    public UILabel gangActivityValue;
    public UILabel personalActivityValue;
    public UILabel worshipTimes;
    public UILabel gangMemberCount;
    public UILabel queryIdLab;
    public UISprite gangLevelExpProgressSpr;
    public UILabel gangLevelExpLab;
    public UIWrapContent memberContent;

    public UIScrollView scrollView;
    public UIButton openSettingPanelBtn;
    public UIButton gangShopBtn;
    public UIButton gangAcitivityBtn;
    public UIButton assistBtn;
    public UIButton gangBagBtn;
    public UIButton gangLevelBtn;
    public UIButton gangBuildBtn;
    public UIButton gangWishBtn;

    private OpenClosePanel _selfOpenClosePanel;

    /// <summary>
    /// Holds the GangMemberInfoPanel of each UIWrapContent item, in the same order as
    /// memberContent.ItemList, so a wrapIndex from OnInitMemberItem addresses the matching row.
    /// OnInitMemberItemList rebuilds it and OnAddMemberItem extends it.
    /// </summary>
    private List<GangMemberInfoPanel> _memberList = new List<GangMemberInfoPanel>();

    private void Awake()
    {
        // If any required binding is missing, Awake returns before subscribing to anything, so the
        // panel stays inert and _selfOpenClosePanel stays null. gangWishBtn is not required here
        // and is only wired by the later null check.
        if (gangFlag == null
            || gangNotice == null
            || gangNameLab == null
            || gangActivityValue == null
            || personalActivityValue == null
            || worshipTimes == null
            || gangMemberCount == null
            || queryIdLab == null
            || gangLevelExpProgressSpr == null
            || gangLevelExpLab == null
            || memberContent == null
            || scrollView == null
            || openSettingPanelBtn == null
            || gangShopBtn == null
            || gangAcitivityBtn == null
            || assistBtn == null
            || gangBagBtn == null
            || gangLevelBtn == null
			|| gangBuildBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        _selfOpenClosePanel.OnCloseFinishedEvent += OnPanelFinishClose;

        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        gangMgr.OnGangDetailChangeEvent += OnGangDetailInfoChanged;
        gangMgr.OnWorshipResultEvent += OnWorshipResult;
        gangMgr.OnQuitGangResultEvent += OnQuitGangResult;
        // Active-point changes and maximum-active changes share one handler because the gang
        // activity label shows both numbers.
        gangMgr.OnGangActivePointsChangeEvent += OnGangActiveInfoChanged;
        gangMgr.OnMaxGangActiveChangeEvent += OnGangActiveInfoChanged;
        // Receiving the worship reward and changes to the player's own info both redraw the
        // worship counter and the row worship states.
        gangMgr.OnGetGangWorshipRewardEvent += UpdateWorshipInfo;
        gangMgr.OnSelfInfoChangedEvent += UpdateWorshipInfo;
        gangMgr.OnGangMemberInfoChangeEvent += UpdateMemberInfo;
        gangMgr.OnGangSettingChangeEvent += UpdateGangSettingInfo;
        gangMgr.OnSingleGangMemberInfoChangeEvent += OnSingleGangMemberInfoChange;
        gangMgr.OnGangNameChangeEvent += OnGangNameChange;
        gangMgr.OnMaxGangMemberActiveChangeEvent += OnMaxGangMemberActiveChange;
        gangMgr.OnMaxGangMemberNumChangeEvent += OnMaxGangMemberNumChange;
        gangMgr.OnGangAttributeChangeEvent += OnGangAttributeChange;

        GangLevelMgr gangLevelMgr = Singleton<GameManager>.Instance.GangLevelMgr;
        gangLevelMgr.OnGangLevelChangeEvent += OnGangLevelChange;

        EventDelegate.Add(openSettingPanelBtn.onClick, OnOpenGangSettingPanelClick);
        EventDelegate.Add(gangShopBtn.onClick, OnGangShopClick);
        EventDelegate.Add(gangAcitivityBtn.onClick, OnGangAcitivityClick);
        EventDelegate.Add(assistBtn.onClick, OnAssistClick);
        EventDelegate.Add(gangBagBtn.onClick, OnGangBagClick);
        EventDelegate.Add(gangLevelBtn.onClick, OnGangLevelClick);
        EventDelegate.Add(gangBuildBtn.onClick, OnGangBuildClick);

        if (gangWishBtn != null)
        {
            EventDelegate.Add(gangWishBtn.onClick, OnGangWishClick);
        }

        // These are the recycled list's callbacks: built or added items fill _memberList, and each
        // reuse of a row while scrolling calls OnInitMemberItem.
        memberContent.onInitializeItem += OnInitMemberItem;
        memberContent.OnInitItemList += OnInitMemberItemList;
        memberContent.OnAddItemEvent += OnAddMemberItem;
    }

    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }

        // The manager unsubscriptions are skipped when the GameManager instance is null.
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            GangManager gangMgr = gameMgr.GangMgr;
            gangMgr.OnGangDetailChangeEvent -= OnGangDetailInfoChanged;
            gangMgr.OnWorshipResultEvent -= OnWorshipResult;
            gangMgr.OnQuitGangResultEvent -= OnQuitGangResult;
            gangMgr.OnGangActivePointsChangeEvent -= OnGangActiveInfoChanged;
            gangMgr.OnMaxGangActiveChangeEvent -= OnGangActiveInfoChanged;
            gangMgr.OnGetGangWorshipRewardEvent -= UpdateWorshipInfo;
            gangMgr.OnSelfInfoChangedEvent -= UpdateWorshipInfo;
            gangMgr.OnGangMemberInfoChangeEvent -= UpdateMemberInfo;
            gangMgr.OnGangSettingChangeEvent -= UpdateGangSettingInfo;
            gangMgr.OnSingleGangMemberInfoChangeEvent -= OnSingleGangMemberInfoChange;
            gangMgr.OnGangNameChangeEvent -= OnGangNameChange;
            gangMgr.OnMaxGangMemberActiveChangeEvent -= OnMaxGangMemberActiveChange;
            gangMgr.OnMaxGangMemberNumChangeEvent -= OnMaxGangMemberNumChange;
            gangMgr.OnGangAttributeChangeEvent -= OnGangAttributeChange;

            gameMgr.GangLevelMgr.OnGangLevelChangeEvent -= OnGangLevelChange;
        }

        if (memberContent != null)
        {
            memberContent.onInitializeItem -= OnInitMemberItem;
            memberContent.OnInitItemList -= OnInitMemberItemList;
            memberContent.OnAddItemEvent -= OnAddMemberItem;
        }
    }

    /// <summary>
    /// Fills the reused row at wrapIndex with the member at realIndex in GetMembers. For example,
    /// with 5 pooled rows and 40 members, scrolling can bind row 2 to member 27. It is skipped
    /// while the panel is closed, because the open refresh rebuilds the list.
    /// </summary>
    private void OnInitMemberItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (_selfOpenClosePanel.IsOpened == false)
        {
            return;
        }

        List<GangMemberInfo> infoList = Singleton<GameManager>.Instance.GangMgr.GangDetail.GetMembers();
        _memberList[wrapIndex].SetGangMemberInfo(infoList[realIndex]);
    }

    /// <summary>
    /// Rebuilds _memberList from the wrap content's current items and keeps their order, so list
    /// indices match wrapIndex.
    /// </summary>
    private void OnInitMemberItemList()
    {
        _memberList.Clear();
        List<Transform> memberItemList = memberContent.ItemList;
        for (int i = 0; i < memberItemList.Count; i++)
        {
            Transform tr = memberItemList[i];
            GangMemberInfoPanel panel = tr.GetComponent<GangMemberInfoPanel>();
            _memberList.Add(panel);
        }
    }

    private void OnAddMemberItem(Transform item)
    {
        GangMemberInfoPanel panel = item.GetComponent<GangMemberInfoPanel>();
        _memberList.Add(panel);
    }

    /// <summary>
    /// Claims any pending reward for being worshiped first, then runs the full redraw.
    /// </summary>
    private void OnPanelStartOpen(object param)
    {
        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        if (gangMgr.HasBeWorshipedReward)
        {
            gangMgr.GetBeWorshipedReward();
        }

        // 更新帮派详情
        OnGangDetailInfoChanged();
    }

    /// <summary>
    /// Clears the manager's HasNewNotice flag once the panel has fully closed.
    /// </summary>
    private void OnPanelFinishClose()
    {
        Singleton<GameManager>.Instance.GangMgr.HasNewNotice = false;
    }

    /// <summary>
    /// Performs the full redraw, which also runs on open. It returns early when the player has no
    /// gang, because every step reads GangDetail.Info or member data. Member rows refresh after the
    /// worship update, and the scroll view is reset last, once the rows are rebuilt.
    /// </summary>
    private void OnGangDetailInfoChanged()
    {
        if (_selfOpenClosePanel.IsOpened == false || !Singleton<GameManager>.Instance.GangMgr.HasGang)
        {
            return;
        }

        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        GangInfo gangInfo = gangMgr.GangDetail.Info;
        queryIdLab.text = string.Format(LanUtil.GetLanStr(4860), gangInfo.QueryId);

        UpdateGangNameAndLevel();

        UpdateGangLevelExp();

        UpdateGangSettingInfo();

        UpdateWorshipInfo();

        UpdateGangActive();

        UpdateMemberInfo(0, GangMenberChangeType.Update);

        scrollView.ResetPosition();
    }

    private void UpdateGangSettingInfo()
    {
        if (_selfOpenClosePanel.IsOpened == false)
        {
            return;
        }

        GangInfo gangInfo = Singleton<GameManager>.Instance.GangMgr.GangDetail.Info;
        gangFlag.Init(gangInfo.Flag);
        gangNotice.text = gangInfo.Notice;
    }

    /// <summary>
    /// Refreshes the whole list whatever player id or change type is passed. MaxIndex is the last
    /// member index: 12 members give 11 and an empty list gives -1. When MaxIndex already matches,
    /// the rows are redrawn with ForceUpdateItemList; otherwise the new MaxIndex is assigned. The
    /// member count label is updated in both cases.
    /// </summary>
    private void UpdateMemberInfo(long playerId, GangMenberChangeType type)
    {
        if (_selfOpenClosePanel.IsOpened == false)
        {
            return;
        }

        List<GangMemberInfo> infoList = Singleton<GameManager>.Instance.GangMgr.GangDetail.GetMembers();
        if (memberContent.MaxIndex == infoList.Count - 1)
        {
            memberContent.ForceUpdateItemList();
        }
        else
        {
            memberContent.MaxIndex = infoList.Count - 1;
        }

        UpdateMemberCount();
    }

    /// <summary>
    /// Shows how many worships the player has done against the configured maximum, for example 2 of
    /// 3, then sets the worship state of the rows.
    /// </summary>
    private void UpdateWorshipInfo()
    {
        if (_selfOpenClosePanel.IsOpened == false)
        {
            return;
        }

        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        int maxWorshipTimes = Singleton<ConfigManager>.Instance.GangSetting.Worshiptime;
        int curWorshipedTimes = gangMgr.SelfActivityInfo.GetWorshipPlayers().Count;
        worshipTimes.text = string.Format(LanUtil.GetLanStr(4630), curWorshipedTimes, maxWorshipTimes);

        // With no worships done yet, the member list is redrawn and no row is disabled.
        if (curWorshipedTimes == 0)
        {
            UpdateMemberInfo(0, GangMenberChangeType.Update);
            return;
        }

        // At or over the limit, for example 3 of 3, worship is disabled on every pooled row.
        if (curWorshipedTimes >= maxWorshipTimes)
        {
            for (int i = 0; i < _memberList.Count; i++)
            {
                _memberList[i].EnableWorship(false);
            }
        }
        else
        {
            // Below the limit, only rows for players in CurWorshipedList are disabled, and players
            // with no bound row are skipped.
            List<long> worshipedIdList = gangMgr.CurWorshipedList;
            for (int i = 0; i < worshipedIdList.Count; i++)
            {
                GangMemberInfoPanel panel = FindGangMemberInfoItem(worshipedIdList[i]);
                if (panel != null)
                {
                    panel.EnableWorship(false);
                }
            }
        }
    }

    /// <summary>
    /// Searches the bound rows one by one for a matching player id and returns null when that
    /// member has no row in the pool.
    /// </summary>
    private GangMemberInfoPanel FindGangMemberInfoItem(long playerId)
    {
        for (int i = 0; i < _memberList.Count; i++)
        {
            if (playerId == _memberList[i].PlayerId)
            {
                return _memberList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Has no open check of its own, because its callers do it. Name and level share one localized
    /// format.
    /// </summary>
    private void UpdateGangNameAndLevel()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        string gangName = gameMgr.GangMgr.GangDetail.Info.Name;
        int gangLevel = gameMgr.GangLevelMgr.GangLevel;
        gangNameLab.text = string.Format(LanUtil.GetLanStr(4510), gangName, gangLevel);
    }

    private void UpdateGangLevelExp()
    {
        GangLevelMgr gangLevelMgr = Singleton<GameManager>.Instance.GangLevelMgr;
        // At the top level the bar is shown full and the numeric text is hidden.
        if (gangLevelMgr.IsMaxLevel())
        {
            gangLevelExpProgressSpr.fillAmount = 1f;
            gangLevelExpLab.gameObject.SetActive(false);
        }
        else
        {
            // Below the top level, the bar shows the experience left in the current level over the
            // cost of the next level. The cast to float makes 300 / 1200 give 0.25 instead of
            // integer 0.
            gangLevelExpLab.gameObject.SetActive(true);
            // 当前等级
            int curLevel = gangLevelMgr.GangLevel;
            // 当前等级经验剩余
            int curExpBalance = gangLevelMgr.GetCurExpBalance();
            // 升级所需要的经验
            int requireExp = gangLevelMgr.GetRequireExpToUpgrade(curLevel, curLevel + 1);
            // 帮派等级经验进度
            gangLevelExpLab.text = string.Format(LanUtil.GetLanStr(4686), curExpBalance, requireExp);
            // 帮派等级经验进度条
            gangLevelExpProgressSpr.fillAmount = (float)curExpBalance / requireExp;
        }
    }

    /// <summary>
    /// Gang activity is shown as current over maximum, and personal activity as the player's own
    /// total.
    /// </summary>
    private void UpdateGangActive()
    {
        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        gangActivityValue.text = string.Format(LanUtil.GetLanStr(4628), gangMgr.GangDetail.Info.Active, gangMgr.MaxGangActive);
        personalActivityValue.text = string.Format(LanUtil.GetLanStr(4629), gangMgr.SelfMemberInfo.TotalActive);
    }

    /// <summary>
    /// Shows the member count against the capacity, for example 18 of 30.
    /// </summary>
    private void UpdateMemberCount()
    {
        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        List<GangMemberInfo> memberList = gangMgr.GangDetail.GetMembers();
        gangMemberCount.text = string.Format(LanUtil.GetLanStr(4631), memberList.Count, gangMgr.MaxGangMemberNum);
    }

    private void OnOpenGangSettingPanelClick()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.GangSettingPanel, false);
    }

    /// <summary>
    /// Opens the shop through the main scene's target system with type 201 and all parameters zero.
    /// Does nothing when no MainSceneUIManager exists.
    /// </summary>
    private void OnGangShopClick()
    {
        var scene = SceneSingleton<MainSceneUIManager>.Instance;
        if (scene == null)
        {
            return;
        }

        TargetSystem ts = new TargetSystem();
        ts.systemType = 201;
        ts.param1 = 0;
        ts.param2 = 0;
        ts.param3 = 0;

        scene.OpenTargetSystem(ts);
    }

    private void OnGangAcitivityClick()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.GangActivityPanel, false);
    }

    private void OnAssistClick()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.GangAssistPanel, false);
    }

    /// <summary>
    /// Uses the same target-system route as the shop button, with type 154.
    /// </summary>
    private void OnGangBagClick()
    {
        var scene = SceneSingleton<MainSceneUIManager>.Instance;
        if (scene == null)
        {
            return;
        }

        TargetSystem ts = new TargetSystem();
        ts.systemType = 154;
        ts.param1 = 0;
        ts.param2 = 0;
        ts.param3 = 0;

        scene.OpenTargetSystem(ts);
    }

    private void OnGangLevelClick()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.GangLevelPanel, false);
    }

    private void OnGangBuildClick()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.GangBuildPanel, false);
    }

    /// <summary>
    /// Initializes the pray list before the wish panel opens.
    /// </summary>
    private void OnGangWishClick()
    {
        Singleton<GameManager>.Instance.GangWishMgr.InitGangPrayList();
        Singleton<UIManager>.Instance.OpenPanel(PanelType.GangWishPanel, false);
    }

    /// <summary>
    /// Reacts only to a successful quit, by showing a tip and closing the panel. Failures are
    /// ignored here.
    /// </summary>
    private void OnQuitGangResult(GangOperationResult result, long gangId)
    {
        if (result != GangOperationResult.Success)
        {
            return;
        }

        // 退出帮派成功，以提示“成功退出该帮派”	
        Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4696));
        _selfOpenClosePanel.ClosePanel();
    }

    /// <summary>
    /// Runs whether the panel is open or not. Success and any result not listed show no tip.
    /// </summary>
    private void OnWorshipResult(GangOperationResult result)
    {
        switch (result)
        {
            case GangOperationResult.Success:
                break;
            case GangOperationResult.PlayerNotExist:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4604));
                break;
            case GangOperationResult.WorshipRepeated:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4609));
                break;
            case GangOperationResult.HighJob:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4610));
                break;
            case GangOperationResult.SystemError:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4616));
                break;
            case GangOperationResult.InvalidParam:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4617));
                break;
        }
    }

    /// <summary>
    /// Updates only the row currently bound to that member. For an off-screen member nothing
    /// happens here, and OnInitMemberItem reads the member list again when a row is next bound.
    /// </summary>
    private void OnSingleGangMemberInfoChange(GangMemberInfo memberInfo)
    {
        if (_selfOpenClosePanel.IsOpened == false)
        {
            return;
        }

        GangMemberInfoPanel memberInfoItem = FindGangMemberInfoItem(memberInfo.PlayerId);
        if (memberInfoItem != null)
        {
            memberInfoItem.SetGangMemberInfo(memberInfo);
        }
    }

    /// <summary>
    /// Only a successful rename redraws the name label.
    /// </summary>
    private void OnGangNameChange(ChangeGangNameResult result)
    {
        if (_selfOpenClosePanel.IsOpened == false || result != ChangeGangNameResult.Success)
        {
            return;
        }

        UpdateGangNameAndLevel();
    }

    private void OnGangActiveInfoChanged()
    {
        if (_selfOpenClosePanel.IsOpened == false)
        {
            return;
        }

        UpdateGangActive();
    }

    /// <summary>
    /// A change to the per-member active maximum redraws all member rows and the count.
    /// </summary>
    private void OnMaxGangMemberActiveChange()
    {
        if (_selfOpenClosePanel.IsOpened == false)
        {
            return;
        }

        UpdateMemberInfo(0, GangMenberChangeType.Update);
    }

    private void OnMaxGangMemberNumChange()
    {
        if (_selfOpenClosePanel.IsOpened == false)
        {
            return;
        }

        UpdateMemberCount();
    }

    /// <summary>
    /// A level change redraws both the name-and-level label and the experience bar.
    /// </summary>
    private void OnGangLevelChange()
    {
        if (_selfOpenClosePanel.IsOpened == false)
        {
            return;
        }

        UpdateGangNameAndLevel();
        UpdateGangLevelExp();
    }

    /// <summary>
    /// Only the Exp attribute affects this panel; other attribute changes are ignored.
    /// </summary>
    private void OnGangAttributeChange(GangAttribute type)
    {
        if (_selfOpenClosePanel.IsOpened == false || type != GangAttribute.Exp)
        {
            return;
        }

        UpdateGangLevelExp();
    }
}
