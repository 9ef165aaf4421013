/*
 * Manages the story-level sweep panel: it shows the current level info and the sweep ticket count,
 * and it enables the sweep buttons. It refreshes on mission and item events while open. A sweep
 * request first checks the star rating and health, then asks the mission manager, falling back to
 * a ticket-purchase confirmation or a VIP tip. A finished sweep opens one of two reward panels.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class StoryLevelBattle : MonoBehaviour
{
    public StoryLevelInfo storyLevelInfo = null;

    public UILabel sweepTicketsCount = null;

    public UIButton onceSweepBtn = null;
    public UIButton mutiplySweepBtn = null;
    public int oneCleanLevel = 1;
    public int mutiplyCleanLevel = 10;
    public int hundredCleanLevel = 100;

    private OpenClosePanel _openClosePanel = null;
    /// <summary>
    /// Remembers the requested count so AlertSweep can repeat the request after confirmation.
    /// </summary>
    private int _sweepCount = 0;

    private void Awake()
    {
        // Any missing binding skips all subscriptions, so the panel never refreshes.
        if (storyLevelInfo == null || sweepTicketsCount == null 
            || onceSweepBtn == null || mutiplySweepBtn == null)
        {
            if(Global.DEBUG)
                Debug.LogWarning("StoryLevelPanel bind error");
            return;    
        }     

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        GameManager gm = Singleton<GameManager>.Instance;
        // These handlers stay attached for the component's lifetime, and most of them return early
        // while the panel is closed.
        gm.Mission.OnLevelCleanedEvent += OnSweepLevelFinish;
        gm.Mission.OnSweepOpenEvent += OnSweepOpen;
        gm.Mission.OnCurLevelChangedEvent += OnCurLevelChanged;
        gm.Mission.OnRewardMultiplyChangeEvent += OnRewardMultiplyChange;
        gm.ItemMgr.OnItemInfoChangedEvent += OnItemInfoChanged;
    }

    private void OnDestroy()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        if (gm != null)
        {
            gm.Mission.OnLevelCleanedEvent -= OnSweepLevelFinish;
            gm.Mission.OnSweepOpenEvent -= OnSweepOpen;
            gm.Mission.OnCurLevelChangedEvent -= OnCurLevelChanged;
            gm.Mission.OnRewardMultiplyChangeEvent -= OnRewardMultiplyChange;
            gm.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChanged;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        UpdateStoryLevelInfo();
    }

    private void UpdateStoryLevelInfo()
    {
        OnRewardMultiplyChange();
        UpdateSweepTickets();
        OnSweepOpen();
    }

    private void OnCurLevelChanged()
    {
        if (_openClosePanel.IsOpened == false)
            return;
        UpdateStoryLevelInfo();
    }

    private void OnRewardMultiplyChange()
    {
        if (_openClosePanel.IsOpened == false)
            return;

        MissionMgr missionMgr = Singleton<GameManager>.Instance.Mission;
        storyLevelInfo.UpdateStroyLevelInfo(missionMgr.CurLevel, missionMgr.Difficulty);
    }

    /// <summary>
    /// Has no open check; both sweep buttons follow the mission's IsSweepOpen flag together.
    /// </summary>
    private void OnSweepOpen()
    {
        MissionMgr missionMgr = Singleton<GameManager>.Instance.Mission;
        onceSweepBtn.isEnabled = missionMgr.IsSweepOpen;
        mutiplySweepBtn.isEnabled = missionMgr.IsSweepOpen;
    }

    private void OnItemInfoChanged(ItemInfo info, int oldCount)
    {
        if (_openClosePanel.IsOpened == false)
            return;

        if(info.ItemId == MissionMgr.SweepTicketId)
            UpdateSweepTickets();
    }

    private void UpdateSweepTickets()
    {
        sweepTicketsCount.text = string.Format(LanUtil.GetLanStr(2513), MissionMgr.SweepTickeCount);
    }

    /// <summary>
    /// A count equal to hundredCleanLevel (default 100) shows the hundred-sweep reward list in the
    /// reward panel; any other count opens the mission clean reward panel.
    /// </summary>
    private void OnSweepLevelFinish(int count)
    {
        if (count == hundredCleanLevel)
        {
            MissionMgr missionMgr = Singleton<GameManager>.Instance.Mission;
            UIManager uiMgr = Singleton<UIManager>.Instance;
            if(uiMgr.OpenPanel(PanelType.RewardPanel))
            {
                OpenClosePanel tempPanel = uiMgr.GetPanel(PanelType.RewardPanel);
                if(tempPanel != null)
                {
                    RewardPanel rewardPanel = tempPanel.GetComponent<RewardPanel>();
                    rewardPanel.UpdateReward(missionMgr.HundredSweepRewardList, isSweep:true);
                }
            }
        }
        else
        {
            Singleton<UIManager>.Instance.OpenPanel(PanelType.MissionCleanRewardPanel, false, SystemType.Levels, null);
        }
    }

    /// <summary>
    /// Needs at least the configured number of stars on the current level, and health of times
    /// times the difficulty cost (for example, 10 sweeps at cost 6 need 60). A ticket shortage asks
    /// for confirmation showing the current count and the shortfall: 3 tickets for 10 sweeps shows
    /// 3 and 7.
    /// </summary>
    public void OnSweepLevel(int times)
    {
        AlertMgr alMgr = Singleton<AlertMgr>.Instance;
        int needStarts = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).SweepNeed;
        MissionMgr missionMgr = Singleton<GameManager>.Instance.Mission;
        ClearanceInfo ci = missionMgr.GetCurLevelClearInfo();
        if(ci == null || ci.GetEvaluateStars().Count < needStarts)
        {
            alMgr.OpenSimpleTips(string.Format(LanUtil.GetLanStr(3801), needStarts));
            return;
        }

        GameManager gm = Singleton<GameManager>.Instance;
        int health = times * gm.Mission.DifficultyConfig.Cost;
        if(gm.MainPlayer.PlayerInfo.Health < health)
        {
            alMgr.NoticeExchangeHealth();
            return;
        }

        _sweepCount = times;
        SweepResult ret = missionMgr.ReqCleanLevel(times);
        if(ret == SweepResult.SweepTicketNotEnough)
        {
            int curCount = MissionMgr.SweepTickeCount;
            string msg = string.Format(LanUtil.GetLanStr(3813), curCount, times - curCount);
            alMgr.OpenYesOrNoPanel(msg, AlertSweep);
        }
        else if (ret == SweepResult.VipLvLess)
        {
            int vipLv = gm.VipMgr.GetVipInfo(PrivilegeID.HundredSweep).NeedLv;
            alMgr.OpenSimpleTips(string.Format(LanUtil.GetLanStr(4848), vipLv));
        }
    }

    /// <summary>
    /// Repeats the stored sweep with the extra flag set; if the repeat fails for lack of soul, the
    /// recharge notice opens.
    /// </summary>
    private void AlertSweep(bool yesOrNo)
    {
        if(yesOrNo)
        {
            SweepResult ret = Singleton<GameManager>.Instance.Mission.ReqCleanLevel(_sweepCount, true);
            if(ret == SweepResult.SoulNotEnough)
            {
                Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
            }
        }
    }
}
