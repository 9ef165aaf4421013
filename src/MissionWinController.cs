/*
 * Drives the end-of-level result screen. When the mission reports a finished level, it opens this
 * panel and walks a chain of sub-panels, each opened by a callback from the previous panel's open
 * or close animation. On success the order is: win panel, a timed delay, stars, the exp/money
 * panel, optionally the item reward panel, then the button area. On failure the lose panel and the
 * improvement panel open together, and the lose panel leads to the button area. The chain is wired
 * with += at each level finish and removed once the button area opens, so each result screen
 * starts with one set of handlers.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战斗胜利控制器
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class MissionWinController : MonoBehaviour
{
    /// <summary>
    /// 战斗胜利面板
    /// </summary>
    public WinPanel winPanel;

    /// <summary>
    /// 星星面板
    /// </summary>
    public StarsPanel starsPanel;

    /// <summary>
    /// 经验奖励面板
    /// </summary>
    public RewardExpPanel rewardExpPanel;

    /// <summary>
    /// 物品奖励面板
    /// </summary>
    public RewardItemPanel rewardItemPanel;

    /// <summary>
    /// 操作按钮面板
    /// </summary>
    public ButtonAreaPanel buttonAreaPanel;

    /// <summary>
    /// 战斗胜利显示自身之前，调用列表
    /// </summary>
    public List<EventDelegate> BeforePanelOpenEvent;

    /// <summary>
    /// 战斗胜利面板显示动画结束后，第一个显示的面板的EventDelegate列表
    /// </summary>
    public List<EventDelegate> FirstPanelOpenEvent;

    /// <summary>
    /// 战斗失败面板
    /// </summary>
    public LosePanel losePanel;

    /// <summary>
    /// 战斗失利提高战斗力建议面板
    /// </summary>
    public IncreaseApproachPanel increasePanel;

    /// <summary>
    /// 关卡完成需要引导的关卡或难度ID列表
    /// </summary>
    public List<int> guideNextLevel;

    /// <summary>
    /// 延时打开胜利面板时间，调整表现节奏
    /// </summary>
    public float delayOpenTime;

    /// <summary>
    /// 连续打开星星面板 延迟时间 
    /// </summary>
    public float starsPanelOpenDelay;

    /// <summary>
    /// Cached in Awake; stays null when a binding check fails, and then OnLevelFinished is never
    /// subscribed.
    /// </summary>
    private OpenClosePanel _selfOpenClosePanel;
    /// <summary>
    /// Reused on every win: OpenRewardExpPanel clears it and refills it with two entries.
    /// </summary>
    private List<RewardItem> _fixedReward = new List<RewardItem>();
    /// <summary>
    /// Filled in OnLevelFinished and read later by OpenRewardItemPanel, so it must outlive the call
    /// that filled it; its count decides whether the item panel joins the chain.
    /// </summary>
    private List<ItemInfo> _randomAndFirstWinReward = new List<ItemInfo>();
    /// <summary>
    /// Shared by the win and lose paths; each clears it before adding the fighters to show.
    /// </summary>
    private List<AvatarInfo> _avatarList = new List<AvatarInfo>();

    void Awake()
    {
        // Any missing binding makes the controller inert: it returns before subscribing, so no
        // result screen will open from here.
        if (winPanel == null || starsPanel == null || rewardExpPanel == null || rewardItemPanel == null || buttonAreaPanel == null || losePanel == null || increasePanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        // The only entry point into the result chain; every later step is reached through panel
        // callbacks.
        Singleton<GameManager>.Instance.Mission.OnLevelFinishedEvent += OnLevelFinished;
    }

    void OnDestroy()
    {
        UnsubscribePanelEvent();
        // The singleton can already be gone during teardown, hence the null check before detaching
        // from the mission event.
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.Mission.OnLevelFinishedEvent -= OnLevelFinished;
        }
    }

    /// <summary>
    /// Detaches every chain handler this controller may have attached; removing a handler that was
    /// never added does nothing, so it serves the win path, the lose path and OnDestroy alike.
    /// </summary>
    private void UnsubscribePanelEvent()
    {
        if (winPanel != null)
        {
            winPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenStarsPanelDelay;
        }
        if (starsPanel != null)
        {
            starsPanel.OpenClosePanel.OnCloseFinishedEvent -= OpenRewardExpPanel;
        }
        if (rewardExpPanel != null)
        {
            rewardExpPanel.OpenClosePanel.OnCloseFinishedEvent -= OpenRewardItemPanel;
            rewardExpPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
        }
        if (rewardItemPanel != null)
        {
            rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
        }
        if (losePanel != null)
        {
            losePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
        }
    }

    private void OnLevelFinished(bool isSuccess)
    {
        LevelFinishManager levelFinish = Singleton<LevelFinishManager>.Instance;
        // When settlement is suppressed, nothing opens and no handlers are attached.
        if (!levelFinish.IsShowSettlement)
        { return; }

        _selfOpenClosePanel.OpenPanel();

        MissionMgr mission = Singleton<GameManager>.Instance.Mission;

        if (isSuccess)
        {
            // Win panel open finished starts the star delay, and stars closing leads to the exp
            // panel; the stars panel is made closable so the player can dismiss it.
            winPanel.OpenClosePanel.OnOpenFinishedEvent += OpenStarsPanelDelay;
            starsPanel.OpenClosePanel.OnCloseFinishedEvent += OpenRewardExpPanel;
            starsPanel.EnableCloseTrigger = true;

            LevelRewardInfo rewardInfo = mission.LevelPassedReward;
            _randomAndFirstWinReward.Clear();
            _randomAndFirstWinReward.AddRange(rewardInfo.GetRandomRewardInfo());
            _randomAndFirstWinReward.AddRange(rewardInfo.GetFirstFightReward());
            // With extra rewards, the exp panel is closable and its close opens the item panel,
            // whose open leads to the buttons; with none, the exp panel stays open and its open
            // finishing goes straight to the buttons. E.g. two random items and no first-win items
            // give a count of 2, so the item panel is shown.
            if (_randomAndFirstWinReward.Count > 0)
            {
                rewardExpPanel.OpenClosePanel.OnCloseFinishedEvent += OpenRewardItemPanel;
                rewardExpPanel.EnableCloseTrigger = true;
                rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            }
            else
            {
                rewardExpPanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
                rewardExpPanel.EnableCloseTrigger = false;
            }

            OpenWinPanel();
        }
        else
        {
            // The lose panel shows the enemy group's fighters; the improvement panel opens at the
            // same time but takes no part in the chain.
            _avatarList.Clear();
            List<FighterMin> enemy = Singleton<GameManager>.Instance.BattlePrepareMgr.EnemyGroup.FighterList;
            for (int i = 0; i < enemy.Count; i++)
            {
                FighterMin fighter = enemy[i];
                _avatarList.Add(new AvatarInfo()
                {
                    characterId = fighter.Id,
                    characterStage = fighter.Stage
                });
            }
            losePanel.SetPanel(_avatarList);
            losePanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            losePanel.OpenClosePanel.OpenPanel();

            increasePanel.OpenClosePanel.OpenPanel();
        }
    }

    /// <summary>
    /// Builds the team list from own fighters followed by any mission assist characters, then
    /// schedules the win panel to open after delayOpenTime on the unscaled timer.
    /// </summary>
    private void OpenWinPanel()
    {
        _avatarList.Clear();
        List<FighterMin> selfGroup = Singleton<GameManager>.Instance.BattlePrepareMgr.SelfGroup.FighterList;
        for (int i = 0; i < selfGroup.Count; i++)
        {
            FighterMin fighter = selfGroup[i];
            _avatarList.Add(new AvatarInfo()
            {
                characterId = fighter.Id,
                characterStage = fighter.Stage
            });
        }
        List<AssistCharacter> assistList = Singleton<GameManager>.Instance.AssistCharacterMgr.GetAssistFightCharacterList(BattleSystemType.Mission);
        if (assistList.Count > 0)
        {
            for (int i = 0; i < assistList.Count; i++)
            {
                _avatarList.Add(new AvatarInfo()
                {
                    characterId = assistList[i].CharacterId,
                    characterStage = assistList[i].GetStage(),
                });
            }
        }

        winPanel.SetAvatar(_avatarList);
        Singleton<TimerEventMgr>.Instance.Add(delayOpenTime, () =>
        {
            winPanel.OpenClosePanel.OpenPanel();
        }, TimeType.Unscaled);

        // These delegates run right away, while the win panel opens only when the timer fires;
        // e.g. with delayOpenTime 0.5 they run 0.5 s before the panel appears.
        EventDelegate.Execute(BeforePanelOpenEvent);
    }

    /// <summary>
    /// Called when the win panel finishes opening; waits starsPanelOpenDelay on the unscaled timer
    /// before showing the stars.
    /// </summary>
    private void OpenStarsPanelDelay()
    {
        Singleton<TimerEventMgr>.Instance.Add(starsPanelOpenDelay, OpenStarsPanel, TimeType.Unscaled);
    }

    private void OpenStarsPanel()
    {
        EventDelegate.Execute(FirstPanelOpenEvent);

        MissionMgr mission = Singleton<GameManager>.Instance.Mission;

        // Stars come from the clearance record of PreLevel at the current Difficulty, the level
        // just finished.
        ClearanceInfo clearInfo = mission.GetLevelClearInfo(mission.PreLevel, mission.Difficulty);
        starsPanel.SetStars(clearInfo.GetEvaluateStars());

        starsPanel.OpenClosePanel.OpenPanel();

    }

    private void OpenRewardExpPanel()
    {
        // Exp is shown under item id 1 and Money under item id 2, in that order.
        FixedRewardInfo fixedRewardInfo = Singleton<GameManager>.Instance.Mission.LevelPassedReward.FixedRewardInfo;
        _fixedReward.Clear();
        _fixedReward.Add(new RewardItem()
        {
            itemId = 1,
            itemCount = fixedRewardInfo.Exp
        });
        _fixedReward.Add(new RewardItem()
        {
            itemId = 2,
            itemCount = fixedRewardInfo.Money
        });

        rewardExpPanel.SetReward(_fixedReward);

        rewardExpPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenRewardItemPanel()
    {
        rewardItemPanel.SetReward(_randomAndFirstWinReward);
        // The item panel is the last step before the buttons and is not closable; its open
        // finishing leads to OpenButtonAreaPanel.
        rewardItemPanel.EnableCloseTrigger = false;

        rewardItemPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenButtonAreaPanel()
    {
        // Reached from whichever panel ends the chain; screen recording stops first.
        Singleton<ScreenRecordMgr>.Instance.StopRecording();

        MissionMgr mission = Singleton<GameManager>.Instance.Mission;
        int curLevel = mission.PreLevel;
        bool isLastLevel = LevelConfigs.IsLastLevel(curLevel);
        // The action button is on only for a success that is not on the last level; e.g. winning
        // the last level gives false, and any loss gives false.
        bool actionBtnEnable = isLastLevel ? false : mission.IsLevelSuccess;
        buttonAreaPanel.SetButtons(true, false, SystemType.None, actionBtnEnable);

        buttonAreaPanel.OpenClosePanel.OpenPanel();

        // A one-shot handler that removes itself when it runs; after it is added, the chain
        // handlers are dropped so the next level finish wires from scratch.
        buttonAreaPanel.OpenClosePanel.OnOpenFinishedEvent += OnButtonArenaPanelOpenFinish;
        UnsubscribePanelEvent();
    }

    private void OnButtonArenaPanelOpenFinish()
    {
        buttonAreaPanel.OpenClosePanel.OnOpenFinishedEvent -= OnButtonArenaPanelOpenFinish;

        if (IsGuideNextLevel())
        {
            OpenHolePanelAction action = GetComponent<OpenHolePanelAction>();
            action.Open();
        }
    }

    /// <summary>
    /// True when an entry of guideNextLevel, read as a difficulty id, maps to the just-finished
    /// level and difficulty while the mission reports IsLastLevelChanged; an empty list gives
    /// false. E.g. an entry mapping to level 5 at some difficulty matches only after finishing
    /// level 5 at that difficulty.
    /// </summary>
    private bool IsGuideNextLevel()
    {
        MissionMgr mission = Singleton<GameManager>.Instance.Mission;

        for (int i = 0; i < guideNextLevel.Count; i++)
        {
            int difficultyId = guideNextLevel[i];
            int levelId = LevelConfigs.GetLevelIdByDifficultId(difficultyId);
            LevelDifficulty difficult = LevelConfigs.GetDifficultByDifficultId(difficultyId);
            if (levelId == mission.PreLevel && mission.IsLastLevelChanged && difficult == mission.Difficulty)
            {
                return true;
            }
        }

        return false;
    }
}
