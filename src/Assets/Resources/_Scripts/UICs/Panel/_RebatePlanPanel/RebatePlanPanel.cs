/*
 * Hosts rebate-style activities from CampSpecialMgr under main tabs, each with sub tabs backed by
 * one of several sub panels. Each time the panel opens, the entrance type is set to recharge
 * welfare and the main tab is built from the manager's default group. If there is no default
 * group, the panel closes and the RebatePlan system is marked locked. Picking a main tab always
 * shows its first sub tab. Manager events rebuild tabs, refresh the visible sub panel, show
 * rewards or reselect after a deletion, and most are ignored while the panel is closed.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class RebatePlanPanel : MonoBehaviour
{
    public CampSpecialBasePanel[] campSubPanelList;
    public CampMainTab mainTab;
    public UIButton closeBtn;
    /// <summary>
    /// The sub panel opened last; it is closed before another one opens.
    /// </summary>
    private CampSpecialBasePanel _curSubPanel;
    public EventDelegate playRewardedEffect;

    private OpenClosePanel _openClosePanel;
    private RewardPanel _rewardPanel;
    /// <summary>
    /// Together with _curSubGroup, identifies the shown activity so SingleCampVoChanged updates
    /// only that one.
    /// </summary>
    private int _curMainGroup = 0;
    private int _curSubGroup = 0;

    private CampEntranceType _entranceType;

    void Awake()
    {
        // Only logs; Awake goes on registering handlers.
        if (closeBtn == null && Global.DEBUG)
        {
            Debug.LogError("RebatePlanPanel component not bind!");
        }
        
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        mainTab.SelectEvent += OnSelectMainTab;
        // The recharge welfare manager's close event closes this panel as well.
        Singleton<GameManager>.Instance.RechargeWelfareMgr.CloseEvent += ClosePanel;
        CampSpecialMgr tarMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        tarMgr.OnActivitiesChangeEvent += OnActivitiesRefresh;
        tarMgr.OnActivityRewardItemsEvent += OnActivityRewardItems;
        tarMgr.SingleCampVoChangedEvent += OnSingleCampVoChanged;
        tarMgr.OnDeleteActivityEvent += OnActivityChange;
        
        EventDelegate.Add(closeBtn.onClick, ClosePanel);
    }

    void OnDestroy()
    {
        _rewardPanel = null;
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }
        
        mainTab.SelectEvent -= OnSelectMainTab;
        var gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        { 
            var tarMgr = gameMgr.CampSpecialMgr;
            tarMgr.OnActivitiesChangeEvent -= OnActivitiesRefresh;
            tarMgr.OnActivityRewardItemsEvent -= OnActivityRewardItems;
            tarMgr.SingleCampVoChangedEvent -= OnSingleCampVoChanged;
            tarMgr.OnDeleteActivityEvent -= OnActivityChange;
            gameMgr.RechargeWelfareMgr.CloseEvent -= ClosePanel;
        }
    }

    void OnPanelOpenStart(System.Object param)
    {
        _entranceType = CampEntranceType.rechargeWelfare;
        InitMainTab();
    }

    private void InitMainTab()
    {
        var tarMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        // A result of 0 means no group exists for this entrance.
        int showMainGroup = tarMgr.GetDefaultMainGroupExtend(_entranceType);
        if (showMainGroup != 0)
        {
            mainTab.Init(showMainGroup, _entranceType);
        }
        else
        {
            ClosePanel();
            var systemMgr = Singleton<GameManager>.Instance.SystemUnLockMgr;
            // Marks the system as not unlocked once no rebate group is left to show.
            systemMgr.UpdateSystemUnlockState(SystemType.RebatePlan, false);
        }
    }

    void OnOverCloseFinshed()
    {
        _openClosePanel.Close();
    }

    private void OnActivitiesRefresh()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        InitMainTab();
    }

    private void OnSingleCampVoChanged(CampVoExtend campVo)
    {
        // Ignores changes while closed or for any activity other than the one on screen.
        if(!_openClosePanel.IsOpened || campVo.MainGroup != _curMainGroup || campVo.SubGroup != _curSubGroup)
        {
            return;
        }

        _curSubPanel.UpdateInfo(campVo);
        mainTab.UpdateRewardState();
    }


    /// <summary>
    /// Handles only the four rebate types; if that type's main camp still exists, it jumps to the
    /// camp's first sub tab, otherwise it rebuilds the tabs, which closes the panel when no group
    /// is left.
    /// </summary>
    private void OnActivityChange(CampTypeExtend type)
    {
        if (type != CampTypeExtend.rechargeWelfare &&
            type != CampTypeExtend.zhanlifanli &&
            type != CampTypeExtend.touziFanli &&
            type != CampTypeExtend.laofufanli)
        {
            return;
        }
        var tarMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        var activityCamp = tarMgr.GetMainCampByType(type);
        if (activityCamp != null)
        {
            var basemgr = Singleton<GameManager>.Instance.BaseCampMgr;
            var mainCamp = basemgr.FindMainCampByGroup(activityCamp.Group);
            var subTab = mainCamp.SubTabInfoExtendList[0];
            OnSelectSubTab(activityCamp.Group, subTab.SubGroup, subTab.CampSubPanelType);
        }
        else
        {
            //服务器会不发activitiesChange事件，由行为会发删除单CampVo事件结合重请求全阵营函数一起解决，
            //但检查是不是删除的主阵营type没有做，这边开启时特殊处理
            InitMainTab();
        }
    }

    private void OnActivityRewardItems()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        ShowAllReward();
    }

    /// <summary>
    /// Opens the reward panel, caches its component on first use, and passes the manager's full
    /// RewardItems list.
    /// </summary>
    private void ShowAllReward()
    {
        var uiMgr = UIManager.Instance;
        if (uiMgr.OpenPanel(PanelType.RewardPanel, false))
        {
            if (_rewardPanel == null)
            {
                var rewardPanel = uiMgr.GetPanel(PanelType.RewardPanel);
                if (rewardPanel != null)
                {
                    _rewardPanel = rewardPanel.GetComponent<RewardPanel>();
                }
            }

            var tarMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
            _rewardPanel.UpdateReward(tarMgr.RewardItems);
        }
    }

    /// <summary>
    /// Always shows the first sub tab of the chosen main group.
    /// </summary>
    void OnSelectMainTab(int mainGroup, bool isResetSubTab)
    {
        if(!_openClosePanel.IsOpened)
        {
            return;
        }
        var baseMgr = Singleton<GameManager>.Instance.BaseCampMgr;
        var mainCamp = baseMgr.FindMainCampByGroup(mainGroup);
        var subTab = mainCamp.SubTabInfoExtendList[0];
        OnSelectSubTab(mainGroup, subTab.SubGroup, subTab.CampSubPanelType);
    }

    void OnSelectSubTab(int mainGroup, int subGroup, CampSubPanelType panelType)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        UpdateCurSubPanel(mainGroup, subGroup, panelType);
    }

    /// <summary>
    /// The group ids are stored before the lookup; if several panels share a type, the last match
    /// in campSubPanelList is opened.
    /// </summary>
    private void UpdateCurSubPanel(int mainGroup, int subGroup, CampSubPanelType panelType)
    {
        _curMainGroup = mainGroup;
        _curSubGroup = subGroup;

        if (_curSubPanel != null)
        {
            _curSubPanel.ClosePanel();
        }

        CampSpecialBasePanel tarPanel = null;
        for (int i = 0; i < campSubPanelList.Length; i++)
        {
            var panel = campSubPanelList[i];
            if(panel.SubPanelType == panelType)
            {
                tarPanel = panel;
            }
        }

        if(tarPanel != null)
        {
            _curSubPanel = tarPanel;
            _curSubPanel.OpenPanel();
        }
        else
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Can't find campSubPanelType:{0}", panelType));
            }
        }
    }

    /// <summary>
    /// The IsOpened check makes repeated close requests do nothing; the actual close goes through
    /// the main scene UI manager.
    /// </summary>
    private void ClosePanel()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        var uiMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (uiMgr != null)
        {
            uiMgr.ClosePanel(PanelType.RebatePlanPanel);
        }
    }
}
