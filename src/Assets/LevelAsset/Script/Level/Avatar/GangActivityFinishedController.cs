/*
 * Presents the result of a gang activity battle when GangActivityMgr raises
 * OnGangActivityBattleFinishedEvent, stepping through up to six panels. Once the win panel (own
 * team plus GangActivity assist characters) has opened, the challenge panel shows damage, rank and
 * boss progress. Closing the challenge panel opens the resource reward panel. Which panels follow
 * depends on which reward lists are non-empty: item rewards, then kill rewards, each reached when
 * the previous panel closes. The button area opens when the last reward panel finishes opening.
 * Every link is an event subscription made in OnGangActivityFinished and removed when the button
 * area opens.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (OpenClosePanel))]
public class GangActivityFinishedController : MonoBehaviour
{
    public WinPanel winPanel;
    public ChallengePanel challengePanel;
    public RewardExpPanel rewardExpPanel;
    public RewardItemPanel rewardItemPanel;
    /// <summary>
    /// A second RewardExpPanel, filled from GangActivityMgr.KillReward.
    /// </summary>
    public RewardExpPanel killRewardPanel;
    public ButtonAreaPanel buttonAreaPanel;

    /// <summary>
    /// Item rewards captured at the finish event; whether the list is empty decides if the item
    /// panel appears.
    /// </summary>
    private List<ItemInfo> _rewards;
    private OpenClosePanel _selfOpenClosePanel;
    private readonly List< AvatarInfo > _avatarList = new List< AvatarInfo >();

    void Awake()
    {
        // Any missing binding ends Awake before subscribing, so no finish is handled.
        if ( challengePanel == null
            || winPanel == null 
            || rewardExpPanel == null 
            || rewardItemPanel == null 
            || buttonAreaPanel == null
            || killRewardPanel == null )
        {
            if ( Global.DEBUG )
            {
                Debug.LogError( "Bind Error: bind objects can not be null." );
            }
            return;
        }

        _selfOpenClosePanel = GetComponent< OpenClosePanel >();

        GameManager.Instance.GangActivityMgr.OnGangActivityBattleFinishedEvent += 
            OnGangActivityFinished;
    }

    private void OnDestroy()
    {
        UnsubscribePanelEvent();

        GameManager gameManager = GameManager.Instance;
        // Guards against GameManager.Instance being null; removing a handler that was never added
        // has no effect.
        if ( gameManager != null )
        {
            gameManager.GangActivityMgr.OnGangActivityBattleFinishedEvent -=
                OnGangActivityFinished;
        }
    }

    /// <summary>
    /// Removes every handler that any branch of OnGangActivityFinished can add.
    /// </summary>
    private void UnsubscribePanelEvent()
    {
        if ( winPanel != null )
        {
            winPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenChallengePanel;
        }

        if ( challengePanel != null )
        {
            challengePanel.OpenClosePanel.OnCloseFinishedEvent -= OpenRewardResourcePanel;
        }

        if ( rewardExpPanel != null )
        {
            rewardExpPanel.OpenClosePanel.OnCloseFinishedEvent -= OpenRewardItemPanel;
            rewardExpPanel.OpenClosePanel.OnCloseFinishedEvent -= OpenKillRewardPanel;
            rewardExpPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
        }

        if ( rewardItemPanel != null )
        {
            rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
            rewardItemPanel.OpenClosePanel.OnCloseFinishedEvent -= OpenKillRewardPanel;
        }

        if ( killRewardPanel != null )
        {
            killRewardPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
        }
    }

    private void OnGangActivityFinished()
    {
        _selfOpenClosePanel.OpenPanel();

        winPanel.OpenClosePanel.OnOpenFinishedEvent += OpenChallengePanel;
        // This step advances when the challenge panel closes rather than when it opens, and its
        // close trigger is switched on on the same panel.
        challengePanel.OpenClosePanel.OnCloseFinishedEvent += OpenRewardResourcePanel;
        challengePanel.EnableCloseTrigger = true;

        GangActivityMgr gangActivityMgr = GameManager.Instance.GangActivityMgr;
        _rewards = gangActivityMgr.RewardItems;
        List<ItemInfo> killReward = gangActivityMgr.KillReward;

        // Example: two item rewards and one kill reward give exp closed to items, items closed to
        // kill, kill opened to buttons; with both lists empty the exp panel's open finish goes
        // straight to the buttons.
        if ( _rewards != null && _rewards.Count > 0 )
        {
            rewardExpPanel.OpenClosePanel.OnCloseFinishedEvent += OpenRewardItemPanel;
            rewardExpPanel.EnableCloseTrigger = true;
            if ( killReward.Count > 0 )
            {
                rewardItemPanel.OpenClosePanel.OnCloseFinishedEvent += OpenKillRewardPanel;
                rewardItemPanel.EnableCloseTrigger = true;
                killRewardPanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            }
            else
            {
                rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            }
        }
        else if ( killReward.Count > 0 )
        {
            // Kill rewards without item rewards: the item panel is skipped and closing the exp
            // panel opens the kill reward panel.
            rewardExpPanel.OpenClosePanel.OnCloseFinishedEvent += OpenKillRewardPanel;
            rewardExpPanel.EnableCloseTrigger = true;
            killRewardPanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
        }
        else
        {
            rewardExpPanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
        }

        // The whole chain is wired before the win panel opens, so its open finish already finds
        // the challenge handler.
        OpenWinPanel();
    
    }

    private void OpenWinPanel()
    {
        _avatarList.Clear();
        List<FighterMin> fighters = GameManager.Instance.BattlePrepareMgr.SelfGroup.FighterList;
        for (int i = 0; i < fighters.Count; i++)
        {
            FighterMin fighterMin = fighters[i];

            _avatarList.Add(new AvatarInfo
            {
                characterId = fighterMin.Id,
                characterStage = fighterMin.Stage
            });
        }

        List< AssistCharacter > assistList = GameManager.Instance.AssistCharacterMgr.GetAssistFightCharacterList(BattleSystemType.GangActivity);
        if (assistList.Count > 0)
        {
            for ( int i = 0; i < assistList.Count; i++ )
            {
                _avatarList.Add( new AvatarInfo
                {
                    characterId = assistList[ i ].CharacterId,
                    characterStage = assistList[ i ].GetStage()
                } );
            }
        }

        winPanel.SetAvatar( _avatarList );
        winPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenChallengePanel()
    {
        GangActivityMgr gangActivityMgr = GameManager.Instance.GangActivityMgr;
        long playerId = GameManager.Instance.GangMgr.SelfMemberInfo.PlayerId;
        // Adds one to the index from the damage list, so index 0 shows as rank 1.
        int rankNum = gangActivityMgr.GetDamageListIndexByPlayerId(playerId) + 1;
        GangInstanceInfo gangInstanceInfo = gangActivityMgr.CurActivityInfo.Info;
        int bossMonsterId = GangActivityMgr.GetActivityBoss( gangInstanceInfo.InstanceId );
        MonsterConfig monsterConfig = ConfigManager.Instance.MonsterConfig.GetConfigById( bossMonsterId );
        // The float casts avoid integer division; for example, 2500 HP left of a configured 10000
        // gives 1 - 0.25 = 0.75.
        float challengePercent = 1f - (float)gangInstanceInfo.Hp / (float)monsterConfig.Hp;
        // Damage counts from BossInitHp, not the config HP; for example, 6000 - 2500 = 3500, and a
        // current HP above BossInitHp clamps to 0.
        int damgeVal = Mathf.Max(0, gangActivityMgr.BossInitHp - gangInstanceInfo.Hp);
        challengePanel.SetChallengePanel(damgeVal, rankNum,challengePercent);
        challengePanel.OpenClosePanel.OpenPanel();
    }

    private void OpenRewardResourcePanel()
    {
        // Shown after the challenge panel closes, whatever the other reward lists hold.
        List< ItemInfo > reward = GameManager.Instance.GangActivityMgr.ResourceReward;
        rewardExpPanel.SetReward( reward );
        rewardExpPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenRewardItemPanel()
    {
        // Only linked when _rewards was non-null and non-empty at the finish event.
        rewardItemPanel.SetReward( _rewards );
        rewardItemPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenKillRewardPanel()
    {
        // Reads KillReward again when the panel opens, instead of reusing the list checked at the
        // finish event.
        List<ItemInfo> reward = GameManager.Instance.GangActivityMgr.KillReward;
        killRewardPanel.SetReward( reward );
        killRewardPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenButtonAreaPanel()
    {
        ScreenRecordMgr.Instance.StopRecording();
        // The flags are fixed at false and true, with SystemType.GangInstance.
        buttonAreaPanel.SetButtons( false, true, SystemType.GangInstance );
        buttonAreaPanel.OpenClosePanel.OpenPanel();

        // Clearing all links keeps a later finish from adding a second set of handlers on top of
        // these.
        UnsubscribePanelEvent();
    }
}
