/*
 * Drives the arena result screen. When the arena manager reports a finish, it opens its own panel
 * and then runs either a win sequence or a lose sequence of sub-panels. On a win, each sub-panel's
 * open-finished or close-finished event is wired to open the next one, so the chain runs win
 * panel, ranking-up, optionally ranking history and reward items, then fixed rewards, and finally
 * the button area. On a loss, the lose panel shows the enemy team and its open-finished event
 * opens the button area. The best-rank flag is read when the finish event arrives, so
 * OnBestRankChanged must fire before it.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class ArenaWinController : MonoBehaviour 
{
    public WinPanel winPanel;
    public RankingUpPanel rankingUpPanel;
    public RankingHistoryPanel rankingHistoryPanel;
    public RewardItemPanel rewardItemPanel;
    public RewardExpPanel fixedRewardPanel;
    public ButtonAreaPanel buttonAreaPanel;
    public List<EventDelegate> BeforePanelOpenEvent;
    public List<EventDelegate> FirstPanelOpenEvent;
    public LosePanel losePanel;
    public IncreaseApproachPanel increasePanel;
    public float delayOpenTime;

    private OpenClosePanel _selfOpenClosePanel;
    /// <summary>
    /// Set by OnBestRankChanged and read by both OnArenaFinished and UnsubscribePanelEvent. It
    /// stays true until the button area opens, so both methods pick the same successor for the
    /// ranking-up panel.
    /// </summary>
    private bool _isBestRankChanged;
    private int _histroyRankIncresed;
    /// <summary>
    /// Reused buffer for avatar data, cleared before each fill: it holds the enemy team on a loss
    /// and the player's team in OpenWinPanel.
    /// </summary>
    private List<AvatarInfo> _avatarList = new List<AvatarInfo>();

    private void Awake()
    {
        // If any of these references is missing, Awake returns before subscribing, so this
        // controller never reacts to arena results.
        if (rankingUpPanel == null ||
            rankingHistoryPanel == null ||
            rewardItemPanel == null ||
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
        Singleton<GameManager>.Instance.ArenaMgr.OnArenaFinishedEvent += OnArenaFinished;
        Singleton<GameManager>.Instance.ArenaMgr.OnBestRankChangedEvent += OnBestRankChanged;
    }

    private void OnDestroy()
    {
        UnsubscribePanelEvent();
        var gmrMgr = Singleton<GameManager>.Instance;
        if (gmrMgr != null)
        {
            gmrMgr.ArenaMgr.OnBestRankChangedEvent -= OnBestRankChanged;
            gmrMgr.ArenaMgr.OnArenaFinishedEvent -= OnArenaFinished;
        }
    }

    /// <summary>
    /// Mirrors the subscriptions made in OnArenaFinished, choosing which handler to remove by the
    /// same best-rank flag and reward count. Removing a handler that was never added has no effect,
    /// so this can also run on destroy or after a loss.
    /// </summary>
    private void UnsubscribePanelEvent()
    {
        if (winPanel != null)
        {
            winPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenRankingUpPanel;
        }

        if (rankingUpPanel != null)
        {
            if (_isBestRankChanged)
            {
                rankingUpPanel.OpenClosePanel.OnCloseFinishedEvent -= OpenRankingHistroyPanel;
            }
            else
            {
                rankingUpPanel.OpenClosePanel.OnCloseFinishedEvent -= OpenFixedRewardPanel;
            }
        }

        if (rankingHistoryPanel != null)
        {
            var rewardItems = Singleton<GameManager>.Instance.ArenaMgr.ArenaReward;
            if (rewardItems.Count > 0)
            {
                rankingHistoryPanel.OpenClosePanel.OnCloseFinishedEvent -= OpenRewardItemPanel;
            }
            else
            {
                rankingHistoryPanel.OpenClosePanel.OnCloseFinishedEvent -= OpenFixedRewardPanel;
            }    
        }

        if (rewardItemPanel != null)
        {
            rewardItemPanel.OpenClosePanel.OnCloseFinishedEvent -= OpenFixedRewardPanel;
        }

        if (losePanel != null)
        {
            losePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
        }

        if (fixedRewardPanel != null)
        {
            fixedRewardPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
        }
    }

    /// <summary>
    /// Wires the whole chain before opening the first panel, because each step opens the next only
    /// from an event handler. Example with a best-rank change and two reward items: win panel
    /// opens, then ranking-up opens; on each close, ranking history, then reward items, then fixed
    /// rewards open, and fixed rewards finishing opening shows the button area.
    /// </summary>
    private void OnArenaFinished(bool isSucess)
    {
        _selfOpenClosePanel.OpenPanel();

        if (isSucess)
        {
            winPanel.OpenClosePanel.OnOpenFinishedEvent += OpenRankingUpPanel; 
            if (_isBestRankChanged)
            {
                rankingUpPanel.OpenClosePanel.OnCloseFinishedEvent += OpenRankingHistroyPanel;
                var rewardItems = Singleton<GameManager>.Instance.ArenaMgr.ArenaReward;
                if (rewardItems.Count > 0)
                {
                    rankingHistoryPanel.OpenClosePanel.OnCloseFinishedEvent += OpenRewardItemPanel;
                    rewardItemPanel.OpenClosePanel.OnCloseFinishedEvent += OpenFixedRewardPanel;
                    rewardItemPanel.EnableCloseTrigger = true;
                }
                else
                {
                    rankingHistoryPanel.OpenClosePanel.OnCloseFinishedEvent += OpenFixedRewardPanel;
                }
                rankingHistoryPanel.EnableCloseTrigger = true;
            }
            else
            {
                rankingUpPanel.OpenClosePanel.OnCloseFinishedEvent += OpenFixedRewardPanel;
            }
            rankingUpPanel.EnableCloseTrigger = true;
            fixedRewardPanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            OpenWinPanel();
        }
        else
        {
            // Loss branch: the lose panel shows the enemy fighters, and the increase panel opens
            // alongside it, outside the chain.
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

    private void OnBestRankChanged(int increaseValue)
    {
        _isBestRankChanged = true;
        _histroyRankIncresed = increaseValue;
    }

    private void OpenWinPanel()
    {
        // Runs BeforePanelOpenEvent and fills the avatar list with the player's fighters, then
        // opens the win panel after delayOpenTime through the timer manager with
        // TimeType.Unscaled.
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

    private void OpenFixedRewardPanel()
    {
        var itemList = Singleton<GameManager>.Instance.ArenaMgr.FixedReward;
        fixedRewardPanel.SetReward(itemList, LanUtil.GetLanStr(2546));
        fixedRewardPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenRankingUpPanel()
    {
        EventDelegate.Execute(FirstPanelOpenEvent);

        // Set the value of the first panel.
        var arenaMgr = Singleton<GameManager>.Instance.ArenaMgr;
        // Example: a start rank of 120 with an opponent rank of 85 shows 120 to 85; an opponent
        // rank of 150 keeps 120 because of the minimum. Without opponent info, both values are the
        // start rank.
        var rankBefore = arenaMgr.BattleStartRank;
        var rankAfter = (arenaMgr.CurOpponentInfo != null) ? 
                arenaMgr.CurOpponentInfo.Rank : rankBefore;
        var tempRank = Mathf.Min(rankBefore, rankAfter);
        rankingUpPanel.SetRank(rankBefore, tempRank, LanUtil.GetLanStr(2011));
        rankingUpPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenRankingHistroyPanel()
    {
        rankingHistoryPanel.SetRankingHistory(_histroyRankIncresed, LanUtil.GetLanStr(2011));
        rankingHistoryPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenRewardItemPanel()
    {
        var itemList = Singleton<GameManager>.Instance.ArenaMgr.ArenaReward;
        rewardItemPanel.SetReward(itemList, LanUtil.GetLanStr(2545));
        rewardItemPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenButtonAreaPanel()
    {
        // Last step of both sequences: it shows only the OK button for the arena. Handlers are
        // detached before the flag is cleared, because UnsubscribePanelEvent uses the flag to
        // choose which handler to remove.
        Singleton<ScreenRecordMgr>.Instance.StopRecording();
        buttonAreaPanel.SetButtons(false, true, SystemType.Arena, false);
        buttonAreaPanel.OpenClosePanel.OpenPanel();
        UnsubscribePanelEvent();
        _isBestRankChanged = false;
    }
}
