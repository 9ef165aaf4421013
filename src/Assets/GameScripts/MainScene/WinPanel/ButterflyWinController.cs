/*
 * Runs the butterfly result screen. When the butterfly manager reports a finish, it opens its own
 * panel and then runs a win or a lose sequence. On a win, the win panel's open-finished event
 * opens the grab-butterfly panel, whose own open-finished event opens the button area. On a loss,
 * the lose panel shows the enemy team and its open-finished event opens the button area.
 * OpenButtonAreaPanel detaches the chain handlers, so the next result wires them afresh.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class ButterflyWinController : MonoBehaviour 
{
    public WinPanel winPanel;
    public GrabButterflyPanel grabButterflyPanel;
    public ButtonAreaPanel buttonAreaPanel;
    public List<EventDelegate> BeforePanelOpenEvent;
    public List<EventDelegate> FirstPanelOpenEvent;
    public LosePanel losePanel;
    public IncreaseApproachPanel increasePanel;
    public float delayOpenTime;

    private OpenClosePanel _selfOpenClosePanel;
    private List<AvatarInfo> _avatarList = new List<AvatarInfo>();

    /// <summary>
    /// Without every reference bound, Awake returns before subscribing, so no butterfly results are
    /// handled.
    /// </summary>
    private void Awake()
    {
        if (winPanel == null ||
             grabButterflyPanel == null ||
             buttonAreaPanel == null ||
             losePanel == null ||
             increasePanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        Singleton<GameManager>.Instance.ButterflyMgr.ButterflyFinishedEvent += OnButterflyFinished;
    }

    private void OnDestroy()
    {
        UnsubscribePanelEvent();
        var gmrMgr = Singleton<GameManager>.Instance;
        if (gmrMgr != null)
        {
            gmrMgr.ButterflyMgr.ButterflyFinishedEvent -= OnButterflyFinished;
        }
    }

    /// <summary>
    /// Removes handlers unconditionally. Removing one that was never added does nothing, so this
    /// runs after either outcome and on destroy.
    /// </summary>
    private void UnsubscribePanelEvent()
    {
        if (winPanel != null)
        {
            winPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenGrabButterflyPanel;
        }

        if (grabButterflyPanel != null)
        {
            grabButterflyPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
        }

        if (losePanel != null)
        {
            losePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
        }

    }

    /// <summary>
    /// Handlers are added before OpenWinPanel because the win panel opens later on a timer, and its
    /// open-finished event starts the chain.
    /// </summary>
    private void OnButterflyFinished(bool isSuccess)
    {
        _selfOpenClosePanel.OpenPanel();

        if (isSuccess)
        {
            winPanel.OpenClosePanel.OnOpenFinishedEvent += OpenGrabButterflyPanel;
            grabButterflyPanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            OpenWinPanel();
        }
        else
        {
            _avatarList.Clear();
            var members = Singleton<GameManager>.Instance.BattlePrepareMgr.EnemyGroup.FighterList;
            for (int i = 0; i < members.Count; ++i)
            {
                _avatarList.Add(new AvatarInfo
                {
                    characterId = members[i].Id,
                    characterStage = members[i].Stage,
                });
            }

            losePanel.SetPanel(_avatarList);
            losePanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            losePanel.OpenClosePanel.OpenPanel();
            increasePanel.OpenClosePanel.OpenPanel();
        }
    }

    /// <summary>
    /// Fills the shared avatar list with the player's fighters after running BeforePanelOpenEvent,
    /// then delays opening the win panel by delayOpenTime using TimeType.Unscaled.
    /// </summary>
    private void OpenWinPanel()
    {
        _avatarList.Clear();
        EventDelegate.Execute(BeforePanelOpenEvent);
        var members = Singleton<GameManager>.Instance.BattlePrepareMgr.SelfGroup.FighterList;
        for (int i = 0; i < members.Count; ++i)
        {
            var member = members[i];
            _avatarList.Add(new AvatarInfo
            {
                characterId = member.Id,
                characterStage = member.Stage,
            });
        }

        winPanel.SetAvatar(_avatarList);
        Singleton<TimerEventMgr>.Instance.Add(delayOpenTime, winPanel.OpenClosePanel.OpenPanel, TimeType.Unscaled);
    }

    private void OpenGrabButterflyPanel()
    {
        EventDelegate.Execute(FirstPanelOpenEvent);
        // The count is read from the butterfly manager at the moment the win panel finishes
        // opening.
        int count = Singleton<GameManager>.Instance.ButterflyMgr.RobButterflyCount;
        grabButterflyPanel.SetButterflyCount(count);
        grabButterflyPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenButtonAreaPanel()
    {
        // Final step: stops screen recording, shows only the OK button for the butterfly system,
        // then detaches the handlers.
        Singleton<ScreenRecordMgr>.Instance.StopRecording();
        buttonAreaPanel.SetButtons(false, true, SystemType.Butterfly, false);
        buttonAreaPanel.OpenClosePanel.OpenPanel();
        UnsubscribePanelEvent();
    }
}
