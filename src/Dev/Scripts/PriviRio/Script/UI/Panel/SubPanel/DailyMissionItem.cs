/*
 * Renders one daily mission row from its config and from DailyMgr's mission info. The row shows
 * the reward icon and count, name, description, progress, and sprites and buttons that depend on
 * the mission's status. UpdateDailyMission stores the mission Id, which OnGetReward and
 * OnQuickComplete later use to read the status and config again. Depending on status, OnGetReward
 * requests the reward, opens the mission's target system or shows a tip. OnQuickComplete asks for
 * confirmation and, on yes, sends the same reward request through QuickComplete.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class DailyMissionItem : MonoBehaviour
{
    public ItemIconInfo rewardItem;
    public UILabel rewardCount;
    public UILabel dailyMissionName;
    public UILabel dailyMissionDesc;
    public UILabel progresssLabel;
    public UISprite progressSpr;
    public UISprite notReachBackSpr;
    public UISprite waitFinishSpr;
    public UIButton goBtn;
    public UISprite reachedBackSpr;
    public UIButton receiveBtn;
    public UISprite rewardedSpr;
    public UIButton quickCompleteBtn;
    public UILabel quickCompleteCostLab;
    public GameObject oneItemBack;
    public GameObject twoItemBack;
    public UIGrid btnGrid;

    private int _dailyMissionId;
    /// <summary>
    /// Holds a copy of the config's reward items and is reused across updates rather than created
    /// for each call.
    /// </summary>
    private List<RewardItem> _rewardList = new List<RewardItem>();
    void Awake()
    {
        if (rewardItem == null ||
            dailyMissionName == null ||
            dailyMissionDesc == null ||
            progresssLabel == null ||
            goBtn == null ||
            receiveBtn == null ||
            rewardedSpr == null ||
            quickCompleteBtn == null ||
            quickCompleteCostLab == null ||
            oneItemBack == null ||
            twoItemBack == null ||
            btnGrid == null
            )
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("DailyMissionItem bind error");
            }
            return;
        }
    }

    public void UpdateDailyMission(int id)
    {
        // A missing config leaves the row and its stored Id unchanged.
        DailyConfig dailyConfig = Singleton<ConfigManager>.Instance.DailyConfig.GetConfigById(id);
        if (dailyConfig == null)
        {
            return;
        }
        DailyMissionInfo missionInfo = Singleton<GameManager>.Instance.DailyMgr.GetDailyMissionInfo(id);

        _dailyMissionId = id;

        _rewardList.Clear();
        _rewardList.AddRange(dailyConfig.RewardItem);

        // The first reward supplies the count and the icon, so the config must list at least one
        // reward item.
        RewardItem reward = _rewardList[0];

        // The builder is shared through Global, so it is cleared before each use and its text is
        // taken at once with ToString.
        StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        rewardCount.text = sb.AppendFormat(LanUtil.GetLanStr(2004), reward.itemCount).ToString();

        ItemConfig itemConfig = Singleton<ConfigManager>.Instance.Item.GetConfigById(reward.itemId);
        if (itemConfig != null)
        {
            // The icon receives the whole reward list with index 0, matching the reward read
            // above.
            rewardItem.SetItem(itemConfig.ItemID, _rewardList, 0);
        }

        sb.Clear();
        dailyMissionName.text = sb.Append(LanUtil.GetLanStr(dailyConfig.Name)).ToString();

        sb.Clear();
        dailyMissionDesc.text = sb.Append(LanUtil.GetLanStr(dailyConfig.Desc)).ToString();

        sb.Clear();
        progresssLabel.text = sb.AppendFormat(LanUtil.GetLanStr(5201), missionInfo.Value, dailyConfig.Count).ToString();
        // The fill is Value over Count as floats; for example, 3 of 5 gives 0.6.
        float progress = ((float)missionInfo.Value) / ((float)dailyConfig.Count);
        progressSpr.fillAmount = progress;

        CondtionRewardMissionStatus status = (CondtionRewardMissionStatus)missionInfo.Status;
        // Each status shows one background and one action area. NotFinish shows the go button when
        // the config names a target system and the waiting sprite when systemType is 0. Finished
        // shows the receive button, and Rewarded shows the rewarded sprite.
        notReachBackSpr.gameObject.SetActive(status == CondtionRewardMissionStatus.NotFinish);
        goBtn.gameObject.SetActive((status == CondtionRewardMissionStatus.NotFinish && dailyConfig.TargetSystem.systemType != 0));
        waitFinishSpr.gameObject.SetActive((status == CondtionRewardMissionStatus.NotFinish && dailyConfig.TargetSystem.systemType == 0));
        reachedBackSpr.gameObject.SetActive(status == CondtionRewardMissionStatus.Finished);
        receiveBtn.gameObject.SetActive(status == CondtionRewardMissionStatus.Finished);
        rewardedSpr.gameObject.SetActive(status == CondtionRewardMissionStatus.Rewarded);

        if (status == CondtionRewardMissionStatus.NotFinish)
        {
            // Quick complete is offered only for unfinished missions, while DailyMgr allows it and
            // the cost is non-zero. The cost label turns red when Soul is below the cost; for
            // example, a cost of 20 with 15 Soul is red.
            if (!Singleton<GameManager>.Instance.DailyMgr.QuickCompleteStatus || dailyConfig.QuickCompleteCost == 0)
            {
                quickCompleteBtn.gameObject.SetActive(false);
                oneItemBack.gameObject.SetActive(true);
                twoItemBack.gameObject.SetActive(false);
            }
            else
            {
                quickCompleteBtn.gameObject.SetActive(true);
                quickCompleteCostLab.text = string.Format(LanUtil.GetLanStr(5204), dailyConfig.QuickCompleteCost);
                quickCompleteCostLab.color = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul >= dailyConfig.QuickCompleteCost ? Color.white : Color.red;
                oneItemBack.gameObject.SetActive(false);
                twoItemBack.gameObject.SetActive(true);
            }
        }
        else
        {
            quickCompleteBtn.gameObject.SetActive(false);
            oneItemBack.gameObject.SetActive(true);
            twoItemBack.gameObject.SetActive(false);
        }
        // Repositions so the grid recomputes its layout after buttons were shown or hidden.
        btnGrid.Reposition();
    }

    public void OnGetReward()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        DailyMgr mgr = gameManager.DailyMgr;
        DailyMissionInfo missionInfo = mgr.GetDailyMissionInfo(_dailyMissionId);
        // Status is stored as an int, so it is compared with the enum value cast to int.
        if (missionInfo.Status == (int)CondtionRewardMissionStatus.Finished)
        {
            mgr.ReqDailyMissionReward(_dailyMissionId);
            return;
        }

        if (missionInfo.Status == (int)CondtionRewardMissionStatus.NotFinish)
        {
            DailyConfig dailyConfig = Singleton<ConfigManager>.Instance.DailyConfig.GetConfigById(_dailyMissionId);
            SystemType sysType = (SystemType)dailyConfig.TargetSystem.systemType;
            // A target system other than OripginalInvoke is opened through the scene UI manager;
            // otherwise a tip is shown.
            if (dailyConfig != null && sysType != SystemType.OripginalInvoke)
            {
                MainSceneUIManager mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
                if (mainSceneUIMgr != null)
                {
                    mainSceneUIMgr.OpenTargetSystemEx(dailyConfig.TargetSystem);
                }
            }
            else
            {
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(5202));
            }

            return;
        }

        if (missionInfo.Status == (int)CondtionRewardMissionStatus.Rewarded)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(5203));
            return;
        }
        
    }

    public void OnQuickComplete()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        // Does nothing while DailyMgr disallows quick complete, which is also when
        // UpdateDailyMission hides the button.
        if (!gameManager.DailyMgr.QuickCompleteStatus)
        {
            return;
        }
        DailyConfig dailyConfig = Singleton<ConfigManager>.Instance.DailyConfig.GetConfigById(_dailyMissionId);
        // With enough Soul, a yes/no dialog shows the cost and passes the answer to QuickComplete;
        // otherwise the recharge notice opens.
        if (gameManager.MainPlayer.PlayerInfo.Soul >= dailyConfig.QuickCompleteCost)
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(5205), dailyConfig.QuickCompleteCost), QuickComplete);
        }
        else
        {
            Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
        }
    }

    private void QuickComplete(bool yesOrNo)
    {
        if (yesOrNo)
        {
            // Quick complete uses the same reward request as the receive button of a finished
            // mission.
            Singleton<GameManager>.Instance.DailyMgr.ReqDailyMissionReward(_dailyMissionId);
        }
    }

    /// <summary>
    /// Read by DailyMissionPanel to find the row for a mission whose status changed.
    /// </summary>
    public int DailyMissionId
    {
        get
        {
            return _dailyMissionId;
        }
    }
}
