/*
 * Shows the results of an escort battle whenever EscortMgr raises EscortBattleFinishedEvent, first
 * opening this object's own panel. A win shows the own team plus Escort assist characters, then
 * the robbed reward items, then the button area. A loss shows the enemy group, then the increase
 * panel, then the button area. Each step starts on the previous panel's OnOpenFinishedEvent, and
 * all links are removed when the button area opens. No settlement check is made, and the win panel
 * opens without delay.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class EscortWinController : MonoBehaviour
{
    public WinPanel winPanel;
    public RewardItemPanel rewardItemPanel;
    public ButtonAreaPanel buttonAreaPanel;
    public LosePanel losePanel;
    public IncreaseApproachPanel increasePanel;

    private OpenClosePanel _selfOpenClosePanel;
    /// <summary>
    /// Reused for both outcomes and cleared before each fill.
    /// </summary>
    private readonly List< AvatarInfo > _avatarList = new List< AvatarInfo >();
    /// <summary>
    /// Controller-owned copy of EscortMgr.RobReward, refilled each time the reward panel opens.
    /// </summary>
    private readonly List< RewardItem > _reward = new List< RewardItem >();

    void Awake()
    {
        // Any missing binding stops Awake before the subscription, so escort finishes are never
        // handled.
        if ( winPanel == null
                || rewardItemPanel == null
                || buttonAreaPanel == null
                || losePanel == null
                || increasePanel == null )
        {
            if ( Global.DEBUG )
            {
                Debug.LogError( "Bind Error: bind objects can not be null." );
            }
            return;
        }

        _selfOpenClosePanel = GetComponent< OpenClosePanel >();

        GameManager.Instance.EscortMgr.EscortBattleFinishedEvent += OnGangBattleFinished;

    }


    private void OnDestroy()
    {
        UnsubscribePanelEvent();

        GameManager gameManager = GameManager.Instance;
        // Guards against GameManager.Instance being null; removing a handler that was never added
        // has no effect.
        if ( gameManager != null )
        {
            gameManager.EscortMgr.EscortBattleFinishedEvent -= OnGangBattleFinished;
        }
    }

    private void UnsubscribePanelEvent()
    {
        if ( winPanel != null )
        {
            winPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenRewardItemPanel;
        }

        if ( rewardItemPanel != null )
        {
            rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenFinishBattlePanel;
        }

        if ( losePanel != null )
        {
            losePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenIncreasePanel;
        }

        if (increasePanel != null)
        {
            increasePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenFinishBattlePanel;
        }
    }

    /// <summary>
    /// Handles EscortBattleFinishedEvent and always opens this panel, because there is no
    /// settlement check here.
    /// </summary>
    private void OnGangBattleFinished( bool isSuccess )
    {
        _selfOpenClosePanel.OpenPanel();

        if (isSuccess)
        {
            // Win chain: win panel opened, then reward item panel, then button area.
            winPanel.OpenClosePanel.OnOpenFinishedEvent += OpenRewardItemPanel;
            rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent += OpenFinishBattlePanel;
            OpenWinPanel();
        }
        else
        {
            // Loss chain: lose panel opened, then increase panel, then button area.
            losePanel.OpenClosePanel.OnOpenFinishedEvent += OpenIncreasePanel;
            increasePanel.OpenClosePanel.OnOpenFinishedEvent += OpenFinishBattlePanel;
            OpenLosePanel();
        }

    }

    private void OpenIncreasePanel()
    {
        increasePanel.OpenClosePanel.OpenPanel();
    }

    private void OpenLosePanel()
    {
        _avatarList.Clear();
        List< FighterMin > fighters = GameManager.Instance.BattlePrepareMgr.EnemyGroup.FighterList;
        for ( int i = 0; i < fighters.Count; i++ )
        {
            _avatarList.Add(new AvatarInfo
            {
                characterId = fighters[ i ].Id,
                characterStage = fighters[ i ].Stage
            });
       }
        losePanel.SetPanel( _avatarList );
        losePanel.OpenClosePanel.OpenPanel();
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

        List< AssistCharacter > assistList = GameManager.Instance.AssistCharacterMgr.GetAssistFightCharacterList( BattleSystemType.Escort );
        for ( int i = 0; i < assistList.Count; i++ )
        {
            _avatarList.Add(new AvatarInfo
            {
                characterId = assistList[ i ].CharacterId,
                characterStage = assistList[ i ].GetStage()
            });
        }

        winPanel.SetAvatar( _avatarList );
        // Opens at once; its open finish starts the reward item panel.
        winPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenRewardItemPanel()
    {
        EscortMgr escortMgr = GameManager.Instance.EscortMgr;
        bool isSuccess = escortMgr.IsBattleSuccess;
        _reward.Clear();
        // AddRange copies the entries into _reward, so later changes to the RobReward list itself
        // do not alter _reward.
        _reward.AddRange(escortMgr.RobReward);
        rewardItemPanel.SetReward( _reward, LanUtil.GetLanStr( 101544 ) );
        // The close trigger is enabled only when IsBattleSuccess is false, although this method is
        // only linked on the win path.
        rewardItemPanel.EnableCloseTrigger = !isSuccess;
        rewardItemPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenFinishBattlePanel()
    {
        ScreenRecordMgr.Instance.StopRecording();
        // The flags are fixed at false and true for both outcomes, and are not read from
        // IsBattleSuccess.
        buttonAreaPanel.SetButtons( false, true, SystemType.Escort );
        buttonAreaPanel.OpenClosePanel.OpenPanel();

        // Removing all four links here keeps the handlers added on one finish from stacking with
        // those added on the next.
        UnsubscribePanelEvent();
    }
}
