/*
 * Drives the special camp activity panel. Opening it reads an entrance type, picks a default main
 * group and builds the main tab. A main tab selection rebuilds the sub tab, and a sub tab
 * selection swaps in the matching sub panel from campSubPanelList. Manager events keep the open
 * panel current: activity changes rebuild the tabs, and changes to the shown main/sub group update
 * the sub panel and the reward badges. Delivered rewards play a timed run of character showcases
 * and then the reward panel. Manager and tab event handlers return early while the panel is not
 * open.
 */
using UnityEngine;
using System.Collections.Generic;

public class CampSpecialPanel : MonoBehaviour
{
    public OpenClosePanel overNoticePanel;
    public CampBasePanel[] campSubPanelList;
    public UIButton HelpButton;

    [SerializeField]
    public float characterShowTime = 3.0f;    //判断时间变量 s为单位
    public UILabel tailtleLabel;
    public CampMainTab mainTab;
    public CampSubTab subTab;

    /// <summary>
    /// Sub panel last opened by UpdateCurSubPanel; it is closed before another is chosen, and group
    /// change events update it.
    /// </summary>
    private CampBasePanel _curSubPanel;

    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Pending timer that advances the showcase; it is cancelled before any new one is scheduled,
    /// so only one runs at a time.
    /// </summary>
    private TimerEvent _characterShowTimer;
    /// <summary>
    /// Index into CampSpecialMgr.ShowCharacters of the character now on screen.
    /// </summary>
    private int _characterShowIndex;
    /// <summary>
    /// RewardPanel component looked up once through the UI manager and reused on later rewards.
    /// </summary>
    private RewardPanel _rewardPanel;

    /// <summary>
    /// Main and sub group of the panel on display, written only in UpdateCurSubPanel and used to
    /// filter the change events.
    /// </summary>
    private int _curMainGroup;
    private int _curSubGroup;
    /// <summary>
    /// Entrance the panel was opened from, taken from the open parameter and passed to the main tab
    /// and to each opened sub panel.
    /// </summary>
    private CampEntranceType _entranceType = CampEntranceType.None;

    void Awake()
    {
        if (mainTab == null || subTab == null || overNoticePanel == null)
        {
            if (Global.DEBUG)
                Debug.LogError("CampPanel component not bind!");
        }

        _openClosePanel = this.GetComponent<OpenClosePanel>();
        // Opening is what initializes the tabs, so the content is rebuilt on every open.
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        // When the no-activity notice finishes closing, the whole panel closes with it.
        overNoticePanel.OnCloseFinishedEvent += OnOverCloseFinshed;

        mainTab.SelectEvent     += OnSelectMainTab;
        subTab.SelectEvent      += OnSelectSubTab;

        CampSpecialMgr campSpecialMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        campSpecialMgr.OnActivitiesChangeEvent += OnActivitiesRefresh;
        campSpecialMgr.OnActivityRewardItemsEvent += OnActivityRewardItems;
        // Both overloads of OnSingleCampVoChanged are registered: CampSpecialMgr raises
        // CampVoExtend changes and CampMgr raises CampVo changes.
        campSpecialMgr.SingleCampVoChangedEvent  += OnSingleCampVoChanged;
        campSpecialMgr.OnDeleteActivityEvent += OnActivityChange;
        Singleton<GameManager>.Instance.CampMgr.SingleCampVoChangedEvent += OnSingleCampVoChanged; // its rows' activities
    }

    void OnDestroy()
    {
        _rewardPanel = null;

        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }

        if (overNoticePanel != null)
        {
            overNoticePanel.OnCloseFinishedEvent -= OnOverCloseFinshed;
        }
        mainTab.SelectEvent -= OnSelectMainTab;
        subTab.SelectEvent  -= OnSelectSubTab;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Managers are unsubscribed only while the GameManager instance still exists.
        if(gameMgr != null)
        {
            gameMgr.CampSpecialMgr.OnActivitiesChangeEvent -= OnActivitiesRefresh;
            gameMgr.CampSpecialMgr.OnActivityRewardItemsEvent -= OnActivityRewardItems;
            gameMgr.CampSpecialMgr.SingleCampVoChangedEvent  -= OnSingleCampVoChanged;
            gameMgr.CampSpecialMgr.OnDeleteActivityEvent -= OnActivityChange;
            gameMgr.CampMgr.SingleCampVoChangedEvent -= OnSingleCampVoChanged;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        // Only the low 16 bits of the parameter become the entrance type, e.g. 0x00020003 gives 3;
        // the parameter must unbox as an int or the cast throws.
        _entranceType = (CampEntranceType)((int)param & 0xFFFF);
        tailtleLabel.text = LanUtil.GetLanStr(101586);
        HelpButton.transform.gameObject.SetActive(false);
        InitMainTab();
    }

    private void InitMainTab()
    {
        Debug.LogWarning("2222222222222222222222222222222222222222");
        CampSpecialMgr mgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        int groupType = mgr.GetDefaultMainGroup(_entranceType);
        Debug.LogWarning(groupType + "                defaultType");
        // A default main group of 0 means the entrance has nothing to show, so the notice panel
        // opens instead of the tabs.
        if (groupType != 0)
        {
                mainTab.Init(groupType, _entranceType, false, false);
        }
        else
        {
            Debug.LogWarning("1111111111111111111111111111111111");
            overNoticePanel.Open(false, null, null);
        }
    }

    private void OnOverCloseFinshed()
    {
        _openClosePanel.Close(false);
    }

    private void OnActivitiesRefresh()
    {
        if (!_openClosePanel.IsOpened)
            return;

        InitMainTab();
    }

    private void OnSingleCampVoChanged(CampVoExtend campVo)
    {
        // Changes to any group other than the one on display are ignored; otherwise the sub panel
        // updates and both tab rows refresh their reward badges.
        if (!_openClosePanel.IsOpened || campVo.MainGroup != _curMainGroup || campVo.SubGroup != _curSubGroup)
            return;

        _curSubPanel.UpdateInfo(campVo);

        mainTab.UpdateRewardState(); 
        subTab.UpdateRewardState();
    }

    // a row's activity (CampMgr's) changed
    private void OnSingleCampVoChanged(CampVo campVo)
    {
        if (!_openClosePanel.IsOpened || campVo.MainGroup != _curMainGroup || campVo.SubGroup != _curSubGroup)
            return;

        _curSubPanel.UpdateInfo(campVo);
        mainTab.UpdateRewardState();
        subTab.UpdateRewardState();
    }

    private void OnActivityChange(CampTypeExtend type)
    {
        if (!_openClosePanel.IsOpened)
            return;

        CampSpecialMgr mgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        // If the main camp for the changed type still exists, only its sub tabs are rebuilt
        // without reset, keeping the current sub selection; otherwise the main tab is rebuilt from
        // the default group.
        MainCampExtend main = mgr.GetMainCampByType(type);
        if (main != null)
            subTab.Init(main.group, false);
        else
            InitMainTab();
    }

    private void OnActivityRewardItems()
    {
        if(!_openClosePanel.IsOpened)
            return;

        // A showcase already running is stopped, so the new reward set starts again from the first
        // character.
        if (_characterShowTimer != null)
        {
            _characterShowTimer.Cancel();
            _characterShowTimer = null;
        }

        CampSpecialMgr mgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        List<SoulPieceInfo> shows = mgr.ShowCharacters;
        // With no characters to showcase, the reward panel opens at once.
        if (shows.Count > 0)
        {
            ShowCharacterItem(0);
        }
        else
        {
            ShowAllReward();
        }
    }

    private void ShowCharacterItem(int index)
    {
        _characterShowIndex = index;
        CampSpecialMgr mgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        List<SoulPieceInfo> shows = mgr.ShowCharacters;
        SoulPieceInfo info = shows[index];

        Singleton<UIManager>.Instance.OpenPanel(PanelType.CharacterShowingPanel, false, info);

        if (_characterShowTimer != null)
        {
            _characterShowTimer.Cancel();
            _characterShowTimer = null;
        }
        // Each step schedules the next one after characterShowTime seconds, timed with
        // TimeType.Unscaled.
        _characterShowTimer = Singleton<TimerEventMgr>.Instance.Add(characterShowTime, OnNextCharacterShow, TimeType.Unscaled);
    }

    private void ShowAllReward()
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        // Rewards are pushed only when the UI manager reports that the reward panel opened.
        if (uiMgr.OpenPanel(PanelType.RewardPanel))
        {
            if (_rewardPanel == null)
            {
                OpenClosePanel panel = uiMgr.GetPanel(PanelType.RewardPanel);
                if (panel != null)
                    _rewardPanel = panel.GetComponent<RewardPanel>();
            }

            CampSpecialMgr mgr = Singleton<GameManager>.Instance.CampSpecialMgr;
            _rewardPanel.UpdateReward(mgr.RewardItems);
        }
    }

    private void OnNextCharacterShow()
    {
        if (_characterShowTimer != null)
        {
            _characterShowTimer.Cancel();
            _characterShowTimer = null;
        }

        Singleton<UIManager>.Instance.ClosePanel(PanelType.CharacterShowingPanel, false);

        CampSpecialMgr mgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        List<SoulPieceInfo> shows = mgr.ShowCharacters;
        // After the last character, e.g. index 2 of 3, the reward list is shown; otherwise the
        // next index follows. The list is read again here, so its current length decides.
        if (_characterShowIndex == shows.Count - 1)
        {
            ShowAllReward();
        }
        else
        {
            ShowCharacterItem(_characterShowIndex + 1);
        }
    }

    private void OnSelectMainTab(int mainGroup, bool isResetSubTab)
    {
        if (!_openClosePanel.IsOpened)
            return;

        subTab.Init(mainGroup, isResetSubTab);
    }

    private void OnSelectSubTab(int mainGroup, int subGroup, CampSubPanelType panelType)
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpdateCurSubPanel(mainGroup, subGroup, panelType);
    }

    private void UpdateCurSubPanel(int mainGroup, int subGroup, CampSubPanelType panelType)
    {
        _curMainGroup = mainGroup;
        _curSubGroup = subGroup;

        if (_curSubPanel != null)
            _curSubPanel.ClosePanel();

        CampBasePanel subPanelEx = null;
        // The loop does not stop at the first match, so if two panels share a type, the later one
        // in campSubPanelList wins.
        for (int i = 0; i < campSubPanelList.Length; ++i)
        {
            var campSubPanel = campSubPanelList[i];
            if (campSubPanel.SubPanelType == panelType)
            {
                subPanelEx = campSubPanel;
            }
        }
        if (subPanelEx != null)
        {
            _curSubPanel = subPanelEx;

            // The panel is opened before both Init calls: group data first, then the entrance
            // type.
            _curSubPanel.OpenPanel();
            _curSubPanel.Init(mainGroup, subGroup);
            _curSubPanel.Init(_entranceType); // the reward panel lists its entrance's activities
        }
        else if (Global.DEBUG)
            Debug.LogWarning(string.Format("Can't find campSubPanelType:{0}", panelType));
    }

    public void ClosePanel()
    {
        // Closes through the main scene UI manager under PanelType.CampPanel and does nothing if
        // that manager is absent.
        MainSceneUIManager uiManager = SceneSingleton<MainSceneUIManager>.Instance;
        if (uiManager != null)
            uiManager.ClosePanel(PanelType.CampPanel);
    }
}
