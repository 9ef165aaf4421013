/*
 * Lists the daily missions from DailyMgr in a recycled scroll list, or shows an empty-state object
 * when there are none. Awake subscribes to the wrap's pool callbacks, the panel's open-start
 * event, four DailyMgr events and the player's attribute event, and OnDestroy removes them. Most
 * changes funnel into UpdateDailyMissions, which toggles the empty state and then resizes or
 * redraws the wrap. A change to a mission that is still unfinished redraws only the matching row.
 * Each data handler returns while the panel is closed, and opening the panel runs
 * UpdateDailyMissions, so the list is rebuilt when it is shown.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class DailyMissionPanel : MonoBehaviour
{
    public UIWrapContent dailyMissionContent;
    public UIScrollView uIScrollView;
    public GameObject missionContentObj;
    public GameObject noMissionObj;

    private OpenClosePanel _openClose;
    private RewardPanel _rewardPanel;
    /// <summary>
    /// Row views in wrap order; the wrapIndex from the wrap indexes this list directly.
    /// </summary>
    private List<DailyMissionItem> _dailyMissionItemList = new List<DailyMissionItem>();
    void Awake()
    {
        if (uIScrollView == null ||
            dailyMissionContent == null ||
            missionContentObj == null ||
            noMissionObj == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("DailyMissionPanel bind error");
            }
            // On a missing binding nothing is subscribed and _openClose stays null, which is why
            // OnDestroy checks each reference before unsubscribing.
            return;
        }

        dailyMissionContent.onInitializeItem += OnInitializeItem;
        dailyMissionContent.OnInitItemList += OnInitItemList;
        dailyMissionContent.OnAddItemEvent += OnAddItem;

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnPanelStartOpen;

        GameManager gameManager = Singleton<GameManager>.Instance;
        gameManager.DailyMgr.OnDaiyMissionChangeEvent += UpdateDailyMission;
        gameManager.DailyMgr.OnRefreshDailyMissionEvent += RefreshDailyMission;
        gameManager.DailyMgr.OnDailyMissionRewardedEvent += OnRewardedMission;
        gameManager.DailyMgr.OnQuickCompleteChangeEvent += OnQuickCompleteChange;
        gameManager.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
    }

    void OnDestroy()
    {
        if (_openClose != null)
        {
            _openClose.OnOpenStartEvent -= OnPanelStartOpen;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.DailyMgr.OnDaiyMissionChangeEvent -= UpdateDailyMission;
            gameManager.DailyMgr.OnRefreshDailyMissionEvent -= RefreshDailyMission;
            gameManager.DailyMgr.OnDailyMissionRewardedEvent -= OnRewardedMission;
            gameManager.DailyMgr.OnQuickCompleteChangeEvent -= OnQuickCompleteChange;
            gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }

        if (dailyMissionContent != null)
        {
            dailyMissionContent.onInitializeItem -= OnInitializeItem;
            dailyMissionContent.OnInitItemList -= OnInitItemList;
            dailyMissionContent.OnAddItemEvent -= OnAddItem;
        }
    }

    private void OnPanelStartOpen(object param)
    {
        UpdateDailyMissions();
        // Resets after the rebuild so the reopened list starts at its top.
        uIScrollView.ResetPosition();
    }

    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (!_openClose.IsOpened)
        {
            return;
        }

        // realIndex indexes DailyMissionInfosList; the row then reads its own config and status by
        // MissionId.
        _dailyMissionItemList[wrapIndex].UpdateDailyMission(Singleton<GameManager>.Instance.DailyMgr.DailyMissionInfosList[realIndex].MissionId);
    }
    private void OnInitItemList()
    {
        _dailyMissionItemList.Clear();

        List<Transform> itemList = dailyMissionContent.ItemList;
        for (int i = 0; i < itemList.Count; i++)
        {
            Transform tf = itemList[i];
            DailyMissionItem item = tf.GetComponent<DailyMissionItem>();
            _dailyMissionItemList.Add(item);
        }
    }

    private void OnAddItem(Transform item)
    {
        DailyMissionItem dailyItem = item.GetComponent<DailyMissionItem>();
        _dailyMissionItemList.Add(dailyItem);
    }

    private void UpdateDailyMissions()
    {
        List<DailyMissionInfo> infoList = Singleton<GameManager>.Instance.DailyMgr.DailyMissionInfosList;

        // An empty list shows noMissionObj and returns before the wrap is touched, so MaxIndex
        // keeps its previous value.
        if (infoList.Count == 0)
        {
            noMissionObj.gameObject.SetActive(true);
            missionContentObj.gameObject.SetActive(false);
            return;
        }

        noMissionObj.gameObject.SetActive(false);
        missionContentObj.gameObject.SetActive(true);


        // For example, 6 missions set MaxIndex to 5. With an unchanged count, the visible rows are
        // redrawn instead.
        if (dailyMissionContent.MaxIndex == infoList.Count - 1)
        {
            dailyMissionContent.ForceUpdateItemList();
        }
        else
        {
            dailyMissionContent.MaxIndex = infoList.Count - 1;
        }
    }

    private void UpdateDailyMission(int id, CondtionRewardMissionStatus status)
    {
        if (!_openClose.IsOpened)
        {
            return;
        }

        // A still-unfinished mission changes only its own row, so only the matching pooled view is
        // refreshed; any other status runs the full rebuild. A mission scrolled out of the pool is
        // not found here and is filled when it scrolls back in.
        if (status == CondtionRewardMissionStatus.NotFinish)
        {
            for (int i = 0; i < _dailyMissionItemList.Count; i++)
            {
                DailyMissionItem item = _dailyMissionItemList[i];
                if (item.DailyMissionId == id)
                {
                    item.UpdateDailyMission(id);
                }
            }
        }
        else
        {
            UpdateDailyMissions();
        }
    }

    private void RefreshDailyMission()
    {
        if (!_openClose.IsOpened)
        {
            return;
        }

        UpdateDailyMissions();
    }

    private void OnRewardedMission(int id)
    {
        if (!_openClose.IsOpened)
        {
            return;
        }

        //降低操作延迟感
        UpdateDailyMissions();

        // The reward panel is filled with DailyMgr.RewardList only when OpenPanel returns true.
        UIManager uiMgr = Singleton<UIManager>.Instance;
        if (uiMgr.OpenPanel(PanelType.RewardPanel, false))
        {
            // The RewardPanel component is looked up once and cached in _rewardPanel for later
            // rewards.
            if(_rewardPanel == null)
            {
                OpenClosePanel panel = uiMgr.GetPanel(PanelType.RewardPanel);
                if (panel != null)
                {
                    _rewardPanel = panel.GetComponent<RewardPanel>();
                }
            }
            List<RewardItem> rewardList = Singleton<GameManager>.Instance.DailyMgr.RewardList;
            _rewardPanel.UpdateReward(rewardList, null, null, false);
        }
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        if (!_openClose.IsOpened)
        {
            return;
        }
        // Only a Soul change triggers a rebuild, because rows colour their quick-complete cost by
        // the player's Soul balance.
        if (type != PlayerAttributeType.Soul)
        {
            return;
        }
        UpdateDailyMissions();
    }

    private void OnQuickCompleteChange()
    {
        if (!_openClose.IsOpened)
        {
            return;
        }
        // Quick-complete availability decides which buttons each row shows, so all rows are
        // rebuilt.
        UpdateDailyMissions();
    }

    public void OnOpenMainPanel()
    {
        // When the scene UI manager is absent, closing is skipped.
        var t = SceneSingleton<MainSceneUIManager>.Instance;
        if(t != null)
        {
            t.ClosePanel(PanelType.DailyTaskPanel);
        }
    }
}
