/*
 * Shows the limit arena result by chaining panels through their finished events. A max-win-times
 * change that arrives before the finish event, and is a real increase, inserts a ranking history
 * panel into the win path. On a win, the win panel opens after a delay; its open leads to the
 * history panel or straight to the rewards, and the reward panel's open leads to the button area.
 * On a loss, the lose panel and the increase panel open together, and the lose panel's open leads
 * to the button area. The button area step clears the record flag and removes the panel handlers.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]

public class LimitArenaWinController : MonoBehaviour
{
    public WinPanel winPanel;
    public RankingHistoryPanel maxWinTimesHistoryPanel;
    public RewardItemPanel rewardItemPanel;
    public ButtonAreaPanel buttonAreaPanel;
    /// <summary>
    /// Inspector-assigned callbacks, run just before the win panel is prepared.
    /// </summary>
    public List<EventDelegate> BeforePanelOpenEvent;
    /// <summary>
    /// Inspector-assigned callbacks, run when the win panel has finished opening.
    /// </summary>
    public List<EventDelegate> FirstPanelOpenEvent;
    public LosePanel losePanel;
    public IncreaseApproachPanel increasePanel;
    /// <summary>
    /// Seconds between preparing the win panel and opening it.
    /// </summary>
    public float delayOpenTime;

    private OpenClosePanel _selfOpenClosePanel;
    private bool _isMaxWinTimesChanged = false;
    private List<AvatarInfo> _avatarList = new List<AvatarInfo>();
    private void Awake()
    {
        if (maxWinTimesHistoryPanel == null || rewardItemPanel == null || buttonAreaPanel == null || losePanel == null || increasePanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();

        var limitArenaMgr = GameManager.Instance.LimitArenaMgr;
        limitArenaMgr.OnLimitArenaFinishedEvent += OnLimitArenaFinished;
        limitArenaMgr.OnMaxWinTimesChangedEvent += OnMaxWinTimesChanged;
    }

    private void OnDestroy()
    {
        UnsubscribePanelEvent();

        var gameDataMgr = GameManager.Instance;
        if (gameDataMgr != null)
        {
            var limitArenaMgr = GameManager.Instance.LimitArenaMgr;
            limitArenaMgr.OnLimitArenaFinishedEvent -= OnLimitArenaFinished;
            limitArenaMgr.OnMaxWinTimesChangedEvent -= OnMaxWinTimesChanged;
        }
    }

    private void UnsubscribePanelEvent()
    {
        if (winPanel != null)
        {
            winPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenFirstPanel;
        }

        if (maxWinTimesHistoryPanel != null)
        {
            maxWinTimesHistoryPanel.OpenClosePanel.OnCloseFinishedEvent -= OpenRewardItemPanel;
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

    private void OnLimitArenaFinished(bool isSucess)
    {
        _selfOpenClosePanel.OpenPanel();
        var gameDataMgr = GameManager.Instance;
        if (isSucess)
        { 
            winPanel.OpenClosePanel.OnOpenFinishedEvent += OpenFirstPanel;
            rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;

            // The close hook is only needed when a record was set, because only then does
            // OpenFirstPanel open the history panel; the rewards then wait for that panel to
            // close.
            if (_isMaxWinTimesChanged)
            {
                maxWinTimesHistoryPanel.OpenClosePanel.OnCloseFinishedEvent += OpenRewardItemPanel;
                maxWinTimesHistoryPanel.EnableCloseTrigger = true;
            }
            OpenWinPanel();
        }
        else
        {
            _avatarList.Clear();
            var enemyGroup = gameDataMgr.BattlePrepareMgr.EnemyGroup;
            var fighterList = enemyGroup.FighterList;
            for (var i = 0; i < fighterList.Count; i++)
            {
                _avatarList.Add(new AvatarInfo { characterId = fighterList[i].Id, characterStage = fighterList[i].Stage });
            }
            losePanel.SetPanel(_avatarList);
            losePanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            losePanel.OpenClosePanel.OpenPanel();
            // The increase panel opens alongside the lose panel and is not part of the event
            // chain.
            increasePanel.OpenClosePanel.OpenPanel();
        }
    }
    private void OnMaxWinTimesChanged()
    {
        var limitArenaMgr = GameManager.Instance.LimitArenaMgr;
        // Only a strict increase counts: previous 5 and current 6 sets the flag, 6 and 6 leaves it
        // as it was. Once set, it stays true until OpenButtonAreaPanel resets it.
        if(limitArenaMgr.CurMaxWinTimes > limitArenaMgr.PreMaxWinTimes)
        {
            _isMaxWinTimesChanged = true;
        }
    }

    private void OpenWinPanel()
    {
        _avatarList.Clear();
        EventDelegate.Execute(BeforePanelOpenEvent);
        var selfGroup = GameManager.Instance.BattlePrepareMgr.SelfGroup;
        var list = selfGroup.FighterList;
        for (var i = 0; i < list.Count; i++)
        {
            var character = list[i];
            _avatarList.Add(new AvatarInfo { characterId = character.Id, characterStage = character.Stage });
        }
        winPanel.SetAvatar(_avatarList);
        // The win panel's opening is handed to the timer manager as TimeType.Unscaled, after
        // delayOpenTime.
        Singleton<TimerEventMgr>.Instance.Add(delayOpenTime, winPanel.OpenClosePanel.OpenPanel, TimeType.Unscaled);
    }

    /// <summary>
    /// 暂时打开一个面板用，看策划需求
    /// </summary>
    private void OpenFirstPanel()
    {
        // The first-panel callbacks run whether or not the history panel is shown.
        EventDelegate.Execute(FirstPanelOpenEvent);
        if (_isMaxWinTimesChanged)
        {
            var curMaxRank = Singleton<GameManager>.Instance.LimitArenaMgr.CurMaxWinTimes;
            // The history panel shows the current max win times with a localized label.
            maxWinTimesHistoryPanel.SetRankingHistory(curMaxRank, LanUtil.GetLanStr(6715));
            maxWinTimesHistoryPanel.OpenClosePanel.OpenPanel();
        }
        else
        {
            OpenRewardItemPanel();
        }
    }

    private void OpenRewardItemPanel()
    {
        var rewards = Singleton<GameManager>.Instance.LimitArenaMgr.BattleRewards;
        rewardItemPanel.SetReward(rewards);
        // The reward panel's close trigger stays off because the chain continues when this panel
        // opens, not when it closes.
        rewardItemPanel.EnableCloseTrigger = false;
        rewardItemPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenButtonAreaPanel()
    {
        Singleton<ScreenRecordMgr>.Instance.StopRecording();
        buttonAreaPanel.SetButtons(false, true, SystemType.LimitArena, false);
        buttonAreaPanel.OpenClosePanel.OpenPanel();
        // Resetting here means the next battle shows the history panel only if a new increase is
        // reported.
        _isMaxWinTimesChanged = false;
        UnsubscribePanelEvent();
    }
}
