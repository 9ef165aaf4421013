/*
 * Shows the memory road result by chaining panels through their finished events. On a win it lists
 * the own fighters plus assist characters and opens the win panel after a delay. The win panel's
 * open leads to the reward panel with a localized hint, and the reward panel's open leads to the
 * button area. On a loss, the lose panel showing the enemy fighters and the increase panel open
 * together, and the lose panel's open leads to the button area, where all panel handlers are
 * removed.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]

public class MemoryRoadWinController : MonoBehaviour
{
    public WinPanel winPanel;
    public RewardItemPanel rewardItemPanel;
    public ButtonAreaPanel buttonAreaPanel;
    public List<EventDelegate> BeforePanelOpenEvent;
    public List<EventDelegate> FirstPanelOpenEvent;
    public LosePanel losePanel;
    public IncreaseApproachPanel increasePanel;
    public float delayOpenTime;
    /// <summary>
    /// Seconds meant for a stars panel; nothing in this class reads it.
    /// </summary>
    public float starsPanelOpenDelay;

    private OpenClosePanel _selfOpenClosePanel;
    private List<AvatarInfo> _avatarList = new List<AvatarInfo>();
    private void Awake()
    {
        if (winPanel == null || rewardItemPanel == null || buttonAreaPanel == null || losePanel == null || increasePanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();

        // The finish event is only hooked when every binding is present, so a broken setup leaves
        // the controller inactive.
        GameManager.Instance.MemoryRoadMgr.MemoryRoadFinishedEvent += OnMemoryRoadFinished;
    }

    private void OnDestroy()
    {
        UnsubscribePanelEvent();

        var gameDataMgr = GameManager.Instance;
        if (gameDataMgr != null)
        {
            gameDataMgr.MemoryRoadMgr.MemoryRoadFinishedEvent -= OnMemoryRoadFinished;
        }
    }

    private void UnsubscribePanelEvent()
    {
        if (winPanel != null)
        {
            winPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenRewardItemPanel;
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

    private void OnMemoryRoadFinished(bool isSuccess)
    {
        _selfOpenClosePanel.OpenPanel();
        if (isSuccess)
        { 
            winPanel.OpenClosePanel.OnOpenFinishedEvent += OpenRewardItemPanel;
            rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            // The reward panel's close trigger is turned off because the chain advances when that
            // panel opens.
            rewardItemPanel.EnableCloseTrigger = false;

            OpenWinPanel();
        }
        else
        {
            _avatarList.Clear();
            var enemyGroup = GameManager.Instance.BattlePrepareMgr.EnemyGroup;
            var list = enemyGroup.FighterList;
            for (var i = 0; i < list.Count; i++)
            {
                var character = list[i];
                _avatarList.Add(new AvatarInfo { characterId = character.Id, characterStage = character.Stage });
            }
            losePanel.SetPanel(_avatarList);
            losePanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            losePanel.OpenClosePanel.OpenPanel();
            increasePanel.OpenClosePanel.OpenPanel();
        }
    }

    private void OpenWinPanel()
    {
        _avatarList.Clear();

        var selfGroup = GameManager.Instance.BattlePrepareMgr.SelfGroup;
        var list = selfGroup.FighterList;
        for (var i = 0; i < list.Count; i++)
        {
            var character = list[i];
            _avatarList.Add(new AvatarInfo { characterId = character.Id, characterStage = character.Stage });
        }

        var assistList = GameManager.Instance.AssistCharacterMgr.GetAssistFightCharacterList(BattleSystemType.MemoryRoad);
        if (assistList.Count > 0)
        {
            for (var i = 0; i < assistList.Count; i++)
            {
                var assist = assistList[i];
                _avatarList.Add(new AvatarInfo { characterId = assist.CharacterId, characterStage = assist.GetStage() });
            }
        }

        winPanel.SetAvatar(_avatarList);
        // The win panel opens after delayOpenTime, counted as TimeType.Unscaled.
        Singleton<TimerEventMgr>.Instance.Add(delayOpenTime, winPanel.OpenClosePanel.OpenPanel, TimeType.Unscaled);
        // These callbacks run as soon as the opening is scheduled, not when the win panel has
        // actually opened.
        EventDelegate.Execute(BeforePanelOpenEvent);
    }

    private void OpenRewardItemPanel()
    {
        var rewards = Singleton<GameManager>.Instance.MemoryRoadMgr.RewardItems;
        rewardItemPanel.SetReward(rewards, LanUtil.GetLanStr(103204));
        rewardItemPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenButtonAreaPanel()
    {
        Singleton<ScreenRecordMgr>.Instance.StopRecording();
        buttonAreaPanel.SetButtons(false, true, SystemType.MemoryRoad, false);
        buttonAreaPanel.OpenClosePanel.OpenPanel();
        // Removing the handlers makes the chain run once; the next finish event attaches them
        // again.
        UnsubscribePanelEvent();
    }
}
