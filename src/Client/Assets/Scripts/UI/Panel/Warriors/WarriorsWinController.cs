/*
 * Shows the warriors battle result sequence when WarriorsMgr raises its finished event. The win or
 * lose panel opens first, followed by the battle-times panel with the record. With an opponent,
 * the button area follows as soon as the battle-times panel opens. With no opponent, closing the
 * battle-times panel opens the score-change panel. If the season is PreseasonGames and the daily
 * win-times reward has been received, closing the score panel opens a single-reward panel, and
 * that panel's opening shows the button area. Otherwise the score panel's opening shows it.
 * OpenFinishBattlePanel removes every hook, so each result wires the chain anew.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 勇士对战部分ui控制器
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class WarriorsWinController : MonoBehaviour
{
	/// <summary>
	/// 用于控制窗口的所有字属性
	/// </summary>
	public WinPanel winPanel;
    /// <summary>
    /// 总的战斗次数
    /// </summary>
    public ScoreChangePanel battleTimesPanel;
    /// <summary>
    /// 分数改变的显示
    /// </summary>
    public ScoreChangePanel scoreChangePanel;
	/// <summary>
	/// 用于控制返回按钮的显示，本面板会控制其打开
	/// </summary>
	public ButtonAreaPanel buttonAreaPanel;
	/// <summary>
	/// 现实单次奖励面板
	/// </summary>
	public RewardItemPanel rewardItemPanel;
	/// <summary>
	/// 用于控制失败面板
	/// </summary>
	public LosePanel losePanel;
	/// <summary>
	/// 延迟打开的时间
	/// </summary>
	public float delayOpenTime;
	
	/// <summary>
	/// 在胜利面板打开之前执行的委托链
	/// </summary>
	public List<EventDelegate> BeforePanelOpenEvent;
	/// <summary>
	/// 第一个面板打开的事件，主用为了吧活动的时间，和其他基础时间错开，这样决定打开的顺序
	/// </summary>
	public List<EventDelegate> FirstPanelOpenEvent;

	/// <summary>
	/// 保存自己开关面板组件
	/// </summary>
	private OpenClosePanel _selfOpenClosePanel;
	/// <summary>
	/// 用于设置win_panel的人物展示
	/// </summary>
	private List<AvatarInfo> _avatarList = new List<AvatarInfo>();

	/// <summary>
	/// uiroot初始化
	/// </summary>
	private void Awake()
	{
		// If any checked panel is missing, Awake returns before subscribing, so battle results are
		// ignored; the error is logged only in debug builds.
		if ((null == winPanel) 
			|| (null == buttonAreaPanel) 
			|| (null == losePanel) 
            || (null == battleTimesPanel)
            || (null == scoreChangePanel))
		{
			if (Global.DEBUG)
			{
				Debug.LogError("Bind Error: bind objects can not be null.");
			}

            return;
		}

		_selfOpenClosePanel = GetComponent<OpenClosePanel>();

		//该界面处理时间或事件
		WarriorsMgr warriorsMgr = GameManager.Instance.WarriorsMgr;
		warriorsMgr.BattleFinishedEvent += OnWarriorsFinished;
	}

	private void OnDestroy()
	{
		UnsubscribePanelEvent();

		GameManager gameManager = GameManager.Instance;

		if (gameManager != null)
		{
			// The handler is removed only while GameManager.Instance is non-null.
			gameManager.WarriorsMgr.BattleFinishedEvent -= OnWarriorsFinished;
		}
	}

	//取消订阅面板事件
	private void UnsubscribePanelEvent()
	{
		// Removes every hook any of the three possible chains may have added, whichever branch
		// ran.
		if (null != winPanel)
		{
			winPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenBattleTimesPanel;
		}

		if (null != losePanel)
		{
			losePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenBattleTimesPanel;
		}

        if (null != battleTimesPanel)
        {
            battleTimesPanel.OpenClosePanel.OnCloseFinishedEvent -= OpenScoreChangedPanel;
            battleTimesPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenFinishBattlePanel;
        }

        if (null != scoreChangePanel)
        {
            scoreChangePanel.OpenClosePanel.OnCloseFinishedEvent -= OpenSingleReward;
            scoreChangePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenFinishBattlePanel;
        }

		if(null != rewardItemPanel)
		{
			rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenFinishBattlePanel;
		}
	}

	/// <summary>
	/// 战斗结束
	/// </summary>
    private void OnWarriorsFinished(bool isSucess)
    {
		_selfOpenClosePanel.OpenPanel();

        //打开整个胜利的面板
        WarriorsMgr warriorsMgr = GameManager.Instance.WarriorsMgr;
        // A battle without an opponent selects the chain that passes through the score-change
        // panel.
        bool isSingleMatch = !warriorsMgr.HasOpponent;

        if (isSucess)
        {
            winPanel.OpenClosePanel.OnOpenFinishedEvent += OpenBattleTimesPanel;

            if (isSingleMatch)
            {
                // The close trigger lets the player close the battle-times panel, which moves the
                // chain on to the score panel.
                battleTimesPanel.EnableCloseTrigger = true;
                battleTimesPanel.OpenClosePanel.OnCloseFinishedEvent += OpenScoreChangedPanel;

                WarriorsMgr warrMgr = GameManager.Instance.WarriorsMgr;
                WarriorsMgr.TimeSlot timeSlot = warrMgr.CurrentSeason;
                bool isReceivedDailyWinTimesReward = warrMgr.IsReceivedDailyWinTimesReward;

                // The reward step is added only when both conditions hold; for example, in any
                // other season the score panel's opening goes straight to the button area.
                if (isReceivedDailyWinTimesReward && timeSlot == WarriorsMgr.TimeSlot.PreseasonGames)
                {
                    // The score panel needs its own close trigger here, because its close event is
                    // what opens the reward panel.
                    scoreChangePanel.EnableCloseTrigger = true;
                    scoreChangePanel.OpenClosePanel.OnCloseFinishedEvent += OpenSingleReward;
                    rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent += OpenFinishBattlePanel;
                }
                else
                {
                    scoreChangePanel.OpenClosePanel.OnOpenFinishedEvent += OpenFinishBattlePanel;
                }
            }
            else
            {
                // The flag is set in every branch, so a value from an earlier result is never
                // reused.
                battleTimesPanel.EnableCloseTrigger = false;
                battleTimesPanel.OpenClosePanel.OnOpenFinishedEvent += OpenFinishBattlePanel;
            }

			// Every hook is added before the first panel opens, so no open-finished event is
			// missed.
			OpenWinPanel();
        }
        else
        {
			//设置打开完成监听
			losePanel.OpenClosePanel.OnOpenFinishedEvent += OpenBattleTimesPanel;

            if (isSingleMatch)
            {
                battleTimesPanel.EnableCloseTrigger = true;
                battleTimesPanel.OpenClosePanel.OnCloseFinishedEvent += OpenScoreChangedPanel;

                WarriorsMgr warrMgr = GameManager.Instance.WarriorsMgr;
                WarriorsMgr.TimeSlot timeSlot = warrMgr.CurrentSeason;
                bool isReceivedDailyWinTimesReward = warrMgr.IsReceivedDailyWinTimesReward;

                // The lose branch chooses the chain by the same rules; only the first panel
                // differs.
                if (isReceivedDailyWinTimesReward && timeSlot == WarriorsMgr.TimeSlot.PreseasonGames)
                {
                    scoreChangePanel.EnableCloseTrigger = true;
                    scoreChangePanel.OpenClosePanel.OnCloseFinishedEvent += OpenSingleReward;
                    rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent += OpenFinishBattlePanel;
                }
                else
                {
                    scoreChangePanel.OpenClosePanel.OnOpenFinishedEvent += OpenFinishBattlePanel;
                }
            }
            else
            {
                battleTimesPanel.EnableCloseTrigger = false;
                battleTimesPanel.OpenClosePanel.OnOpenFinishedEvent += OpenFinishBattlePanel;
            }

			OpenLosePanel();
        }
    }

	/// <summary>
	/// 打开胜利面板
	/// </summary>
	private void OpenWinPanel()
	{
		// The buffer is cleared before the before-open delegates run, then refilled with the
		// player's fighters.
		_avatarList.Clear();
		EventDelegate.Execute(BeforePanelOpenEvent);

		List<FighterMin> fighterList = GameManager.Instance.BattlePrepareMgr.SelfGroup.FighterList;

		for (int i = 0; i < fighterList.Count; i++)
		{
			FighterMin fighterMin = fighterList[i];
			int id = fighterMin.Id;
			int stage = fighterMin.Stage;
			_avatarList.Add(new AvatarInfo { characterId = id, characterStage = stage });
		}

		winPanel.SetAvatar(_avatarList);

		// The win panel opens after delayOpenTime on unscaled time, while OpenLosePanel opens its
		// panel immediately.
		Singleton<TimerEventMgr>.Instance.Add(
			delayOpenTime,
			winPanel.OpenClosePanel.OpenPanel,
			TimeType.Unscaled);
    }

	//打开失败的面板
	private void OpenLosePanel()
	{
		_avatarList.Clear();

		// On a loss the portraits show the enemy group, not the player's fighters.
		List<FighterMin> enemyList = GameManager.Instance.BattlePrepareMgr.EnemyGroup.FighterList;

		for(int i = 0; i < enemyList.Count; i++)
		{
			_avatarList.Add(
				new AvatarInfo
				{
					characterId = enemyList[i].Id,
					characterStage = enemyList[i].Stage
				});
		}

		losePanel.SetPanel(_avatarList);
		losePanel.OpenClosePanel.OpenPanel();
    }

    //打开战斗次数面板
    private void OpenBattleTimesPanel()
    {
        WarriorsMgr warriorsMgr = GameManager.Instance.WarriorsMgr;

        WarriorsMgr.BattleTimes battleTimes = warriorsMgr.GetCurBattleTimes();
        // Localized string 104522 is formatted with the win and lose counts.
        string winTimes = string.Format(LanUtil.GetLanStr(104522), battleTimes.win, battleTimes.lose);

        // Unlike the top arena, the record string is used directly as the title, with a change of
        // 0.
        battleTimesPanel.SetScoreChange(winTimes, 0);

        battleTimesPanel.OpenClosePanel.OpenPanel();
    }

    //打开分数改变的面板
    private void OpenScoreChangedPanel()
    {
        // FirstPanelOpenEvent runs only in the no-opponent chain, just before the score panel is
        // filled.
        EventDelegate.Execute(FirstPanelOpenEvent);

        WarriorsMgr warriorsMgr = GameManager.Instance.WarriorsMgr;
		int curScore = warriorsMgr.CurScore;
        // For example, a previous score of 500 and a current score of 480 give a change of -20,
        // and the title is "480".
        int deltScore = curScore - warriorsMgr.PreScore;

        string titleString = curScore.ToString();
        scoreChangePanel.SetScoreChange(titleString, deltScore);
        scoreChangePanel.OpenClosePanel.OpenPanel();
    }

	//打开单次奖励面板
	private void OpenSingleReward()
	{
		WarriorsMgr warriorsMgr = GameManager.Instance.WarriorsMgr;
		int curScore = warriorsMgr.CurScore;
		// The change is recomputed here the same way as in OpenScoreChangedPanel, and it chooses
		// which reward list to show.
		int deltScore = curScore - warriorsMgr.PreScore;

		List<ItemInfo> itemList = null;

		// Only a strictly positive change selects the win rewards; a change of zero, such as 1000
		// to 1000, shows the fail rewards.
		if (deltScore > 0)
		{
			itemList = warriorsMgr.WinRewardList;
		}
		else
		{
			itemList = warriorsMgr.FailRewardList;
		}

		// Fills the reward panel with the chosen list, passing null as the second argument.
		rewardItemPanel.SetReward(itemList, null);
        rewardItemPanel.OpenClosePanel.OpenPanel();
	}

    //打开按钮区域面板
    private void OpenFinishBattlePanel()
    {
        buttonAreaPanel.SetButtons(false, true, SystemType.Warriors, false);
		buttonAreaPanel.OpenClosePanel.OpenPanel();

		// Removing the hooks ends the chain; OnWarriorsFinished adds them again for the next
		// result.
		UnsubscribePanelEvent();
	}
}
