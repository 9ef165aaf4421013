/*
 * Runs the Destiny battle result sequence each time DestinyMgr raises DestinyFinishedEvent while
 * LevelFinishManager says the settlement is to be shown. On a win, the win panel gets the own team
 * plus any Destiny assist characters and opens after a timer delay. If reward items exist, the
 * reward item panel follows, then the button area. On a loss, the lose panel shows the enemy group
 * and opens together with the increase panel, followed by the button area. Each step is triggered
 * by the previous panel's OnOpenFinishedEvent, and every such link is removed once the button area
 * opens.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class DestinyWinController : MonoBehaviour
{
    public WinPanel winPanel;
    public RewardItemPanel rewardItemPanel;
    public ButtonAreaPanel buttonAreaPanel;
    /// <summary>
    /// Run at the start of OpenWinPanel, before the avatar list is built and the win panel timer is
    /// set.
    /// </summary>
    public List< EventDelegate > BeforePanelOpenEvent;
    /// <summary>
    /// Run just before the reward item panel opens, which only happens on a win with at least one
    /// reward item.
    /// </summary>
    public List< EventDelegate > FirstPanelOpenEvent;
    public LosePanel losePanel;
    public IncreaseApproachPanel increasePanel;

    /// <summary>
    /// Delay handed to TimerEventMgr, with TimeType.Unscaled, before the win panel opens; the lose
    /// path does not use it.
    /// </summary>
    public float delayOpenTime;

    private OpenClosePanel _selfOpenClosePanel;
    private List<ItemInfo> _rewards;
    /// <summary>
    /// Reused for both outcomes and cleared before each fill.
    /// </summary>
    private readonly List< AvatarInfo > _avatarList = new List< AvatarInfo >();

    void Awake()
    {
        // If any binding is missing, the method returns before subscribing, so this controller
        // never reacts to a Destiny finish.
        if ( winPanel == null 
            || rewardItemPanel == null
            || buttonAreaPanel == null
            || losePanel == null
            || increasePanel == null)
        {
            if ( Global.DEBUG )
            {
                Debug.LogError( "Bind Error: bind objects can not be null." );
            }
            return;
        }

        _selfOpenClosePanel = GetComponent< OpenClosePanel >();

        GameManager.Instance.DestinyMgr.DestinyFinishedEvent += OnDestinyFinished;
    }

    private void OnDestroy()
    {
        UnsubscribePanelEvent();

        GameManager gameManager = GameManager.Instance;
        // Guards against GameManager.Instance being null here; removing a handler that was never
        // added, as after an early Awake return, has no effect.
        if ( gameManager != null )
        {
            gameManager.DestinyMgr.DestinyFinishedEvent -= OnDestinyFinished;
        }
    }

    private void UnsubscribePanelEvent()
    {
        if ( winPanel != null )
        {
            winPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenRewardItemPanel;
            winPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
        }

        if ( rewardItemPanel != null )
        {
            rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
        }

        if ( losePanel != null )
        {
            losePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
        }
    }

    private void OnDestinyFinished( bool isSuccess )
    {
        LevelFinishManager levelFinishManager = LevelFinishManager.Instance;
        // When no settlement is to be shown, neither this panel nor any result panel opens and no
        // handlers are added.
        if ( !levelFinishManager.IsShowSettlement )
        {
            return; 
        }
        _selfOpenClosePanel.OpenPanel();

        if ( isSuccess )
        {
            _rewards = GameManager.Instance.DestinyMgr.RewardItems;
            // A win with rewards chains win panel, then reward item panel, then button area; with
            // a null or empty list the reward panel is skipped.
            if ( _rewards != null && _rewards.Count > 0 )
            {
                winPanel.OpenClosePanel.OnOpenFinishedEvent += OpenRewardItemPanel;
                rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            }
            else
            {
                winPanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            }

            OpenWinPanel();
        }
        else
        {
            // The loss path lists the enemy group, not the own team.
            _avatarList.Clear();
            List< FighterMin > fighters = GameManager.Instance.BattlePrepareMgr.EnemyGroup.FighterList;
            for ( int i = 0; i < fighters.Count; i++ )
            {
                FighterMin fighterMin = fighters[ i ];

                _avatarList.Add( new AvatarInfo
                {
                    characterId = fighterMin.Id,
                    characterStage = fighterMin.Stage
                } );
            }
            losePanel.SetPanel( _avatarList );
            losePanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            losePanel.OpenClosePanel.OpenPanel();
            // The increase panel opens at the same time as the lose panel; only the lose panel's
            // open finish leads on to the button area.
            increasePanel.OpenClosePanel.OpenPanel();
        }
    }

    private void OpenWinPanel()
    {
        EventDelegate.Execute(BeforePanelOpenEvent);
        _avatarList.Clear();
        List<FighterMin> fighters = GameManager.Instance.BattlePrepareMgr.SelfGroup.FighterList;
        for ( int i = 0; i < fighters.Count; i++ )
        {
            FighterMin fighterMin = fighters[ i ];

            _avatarList.Add( new AvatarInfo
            {
                characterId = fighterMin.Id,
                characterStage = fighterMin.Stage
            } );
        }

        List< AssistCharacter > assistList = GameManager.Instance.AssistCharacterMgr.GetAssistFightCharacterList(BattleSystemType.Destiny);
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
        // The win panel opens through TimerEventMgr after delayOpenTime instead of at once, so its
        // OnOpenFinishedEvent and every later step fire only after that delay.
        TimerEventMgr.Instance.Add( delayOpenTime, winPanel.OpenClosePanel.OpenPanel, TimeType.Unscaled );
    }

    private void OpenRewardItemPanel()
    {
        EventDelegate.Execute( FirstPanelOpenEvent );
        // _rewards was captured in OnDestinyFinished, where it was checked to be non-empty before
        // this handler was linked.
        rewardItemPanel.SetReward( _rewards );
        rewardItemPanel.EnableCloseTrigger = false;
        rewardItemPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenButtonAreaPanel()
    {
        ScreenRecordMgr.Instance.StopRecording();
        // The flags follow DestinyMgr.IsBattleSuccess: a loss passes true then false, a win false
        // then true.
        bool isSuccess = GameManager.Instance.DestinyMgr.IsBattleSuccess;
        buttonAreaPanel.SetButtons( !isSuccess, isSuccess, SystemType.Destiny );
        buttonAreaPanel.OpenClosePanel.OpenPanel();

        // Handlers are added with += on every finish, so removing them here stops a later finish
        // from firing each step twice.
        UnsubscribePanelEvent();
    }
}
