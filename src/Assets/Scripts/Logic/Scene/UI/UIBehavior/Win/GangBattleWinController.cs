/*
 * Shows the gang battle result by chaining panels, each step started by the previous panel's open-
 * or close-finished event. When the battle manager reports the finish, the controller opens
 * itself, then either the win panel (own fighters plus assist characters) or the lose panel (enemy
 * fighters), and the reward panel follows once that opens. On a win the button area opens when the
 * reward panel finishes opening. On a loss it waits for the reward panel to close, then opens the
 * increase panel, then the button area, where every panel handler is removed again.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GangBattleWinController : MonoBehaviour
{
    public WinPanel winPanel;
    public RewardItemPanel rewardItemPanel;
    public ButtonAreaPanel buttonAreaPanel;
    public LosePanel losePanel;
    public IncreaseApproachPanel increasePanel;

    private OpenClosePanel _selfOpenClosePanel;
    private List<AvatarInfo> _avatarList = new List<AvatarInfo>();
    private List<RewardItem> _reward = new List<RewardItem>();
    private void Awake()
    {
        // If any binding is missing, Awake stops before caching the panel or subscribing, so the
        // controller never reacts to a battle finish.
        if (winPanel == null || rewardItemPanel == null || buttonAreaPanel == null || losePanel == null || increasePanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();

        var gameDataMgr = GameManager.Instance;
        gameDataMgr.GangBattleMgr.GangBattleFinishedEvent += OnGangBattleFinished;
    }

    private void OnDestroy()
    {
        // Clears panel handlers in case the object is destroyed before the chain reached the
        // button area.
        UnsubscribePanelEvent();

        var gameDataMgr = GameManager.Instance;
        if (gameDataMgr != null)
        {
            gameDataMgr.GangBattleMgr.GangBattleFinishedEvent -= OnGangBattleFinished;
        }
    }

    /// <summary>
    /// Removing a handler that was never added does nothing for a C# event, so this serves both the
    /// win and lose wiring; the null checks cover unbound fields.
    /// </summary>
    private void UnsubscribePanelEvent()
    {
        if (winPanel != null)
        {
            winPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenRewardItemPanel;
        }

        if (rewardItemPanel != null)
        {
            rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
            rewardItemPanel.OpenClosePanel.OnCloseFinishedEvent -= OpenIncreasePanel;
        }

        if (losePanel != null)
        {
            losePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenRewardItemPanel;
        }

        if (increasePanel != null)
        {
            increasePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
        }
    }

    /// <summary>
    /// Handlers are attached before the first panel is opened so that its finished event already
    /// has a listener.
    /// </summary>
    private void OnGangBattleFinished(bool isSuccess)
    {
        _selfOpenClosePanel.OpenPanel();
        if (isSuccess)
        {
            winPanel.OpenClosePanel.OnOpenFinishedEvent += OpenRewardItemPanel;
            rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;

            OpenWinPanel();
        }
        else
        {
            losePanel.OpenClosePanel.OnOpenFinishedEvent += OpenRewardItemPanel;
            // On a loss the reward panel's close, not its open, moves the chain on, so the
            // increase panel appears only after the reward panel closes.
            rewardItemPanel.OpenClosePanel.OnCloseFinishedEvent += OpenIncreasePanel;
            increasePanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;

            OpenLosePanel();
        }
    }

    private void OpenIncreasePanel()
    {
        increasePanel.OpenClosePanel.OpenPanel();
    }

    private void OpenLosePanel()
    {
        // The list is shared with OpenWinPanel and still holds the previous result's entries, so
        // it is cleared first.
        _avatarList.Clear();
        var enemyGroup = GameManager.Instance.BattlePrepareMgr.EnemyGroup;
        var list = enemyGroup.FighterList;
        for (var i = 0; i < list.Count; i++)
        {
            _avatarList.Add(new AvatarInfo { characterId = list[i].Id, characterStage = list[i].Stage });
        }
        losePanel.SetPanel(_avatarList);
        losePanel.OpenClosePanel.OpenPanel();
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

        // Assist characters are appended after the own fighters, so the win panel lists the team
        // first.
        var assistList = GameManager.Instance.AssistCharacterMgr.GetAssistFightCharacterList(BattleSystemType.GangBattle);
        for (var i = 0; i < assistList.Count; i++)
        {
            var assist = assistList[i];
            _avatarList.Add(new AvatarInfo { characterId = assist.CharacterId, characterStage = assist.GetStage() });
        }

        winPanel.SetAvatar(_avatarList);
        winPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenRewardItemPanel()
    {
        // Win or loss is read again from the manager's IsGangBattleSuccess, and both the reward
        // list and the hint string follow it.
        var gangBattleSetting = GangBattleMgr.GetGangBattleSetting();
        var isSuccess = GameManager.Instance.GangBattleMgr.IsGangBattleSuccess;
        _reward.Clear();
        _reward.AddRange(isSuccess ? gangBattleSetting.WinningAward : gangBattleSetting.FailingAward);
        var hint = isSuccess ? LanUtil.GetLanStr(4550) : LanUtil.GetLanStr(4551);
        rewardItemPanel.SetReward(_reward, hint);
        rewardItemPanel.EnableCloseTrigger = !isSuccess;  //win的时候点击获得物品面板直接进入buttonarea面板里的onopen动画，故不关
        rewardItemPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenButtonAreaPanel()
    {
        Singleton<ScreenRecordMgr>.Instance.StopRecording();
        buttonAreaPanel.SetButtons(false, true, SystemType.GangBattle, false);
        buttonAreaPanel.OpenClosePanel.OpenPanel();
        // Removing all handlers here makes each chain run once; the next finish event attaches
        // them again, so handlers never pile up.
        UnsubscribePanelEvent();
    }
}
