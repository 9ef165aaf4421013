/*
 * Shows the top arena result sequence when TopArenaMgr raises its finished event. The win or lose
 * panel opens first. Its open-finished hook then opens the battle-times panel with the current win
 * and lose record. With no opponent, that panel gets a close trigger: closing it opens the
 * score-change panel, and the score panel's open-finished hook shows the button area. With an
 * opponent, the button area follows as soon as the battle-times panel opens. OpenButtonAreaPanel
 * removes every hook, so each result wires the chain anew.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 巅峰竞技场部分ui控制器
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class TopArenaWinController : MonoBehaviour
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
	/// 在胜利面板打开之前执行的委托链
	/// </summary>
	public List<EventDelegate> BeforePanelOpenEvent;
	/// <summary>
	/// 第一个面板打开的事件，主用为了吧活动的时间，和其他基础时间错开，这样决定打开的顺序
	/// </summary>
	public List<EventDelegate> FirstPanelOpenEvent;
	/// <summary>
	/// 用于控制失败面板
	/// </summary>
	public LosePanel losePanel;
	/// <summary>
	/// 延迟打开的时间
	/// </summary>
	public float delayOpenTime;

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
		// If any bound panel is missing, Awake returns before subscribing, so arena results are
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
		TopArenaMgr topArenaMgr = GameManager.Instance.TopArenaMgr;
		topArenaMgr.TopArenaFinishedEvent += OnTopArenaFinished;
	}

	private void OnDestroy()
	{
		UnsubscribePanelEvent();

		GameManager gameManager = GameManager.Instance;

		if (gameManager != null)
		{
			// The handler is removed only while GameManager.Instance is non-null.
			gameManager.TopArenaMgr.TopArenaFinishedEvent -= OnTopArenaFinished;
		}
	}

	//取消订阅面板事件
	private void UnsubscribePanelEvent()
	{
		// Removes all five hooks either chain may have added, whichever branch ran; it is called
		// on reaching the button area and on destroy.
		if (null != winPanel)
		{
			winPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenBattleTimesPanel;
		}

		if (null != losePanel)
		{
			losePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenBattleTimesPanel;
		}

        if (null != scoreChangePanel)
        {
            scoreChangePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
        }

        if (null != battleTimesPanel)
        {
            battleTimesPanel.OpenClosePanel.OnCloseFinishedEvent -= OpenScoreChangedPanel;
            battleTimesPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
        }
	}

	/// <summary>
	/// 战斗结束
	/// </summary>
	private void OnTopArenaFinished(bool isSucess)
	{
		_selfOpenClosePanel.OpenPanel();

        //打开整个胜利的面板
        TopArenaMgr _topArenaMgr = GameManager.Instance.TopArenaMgr;
        // A match without an opponent selects the longer chain that passes through the
        // score-change panel.
        bool isSingleMatch = !_topArenaMgr.HasOpponent;
        if (isSucess)
        {
            winPanel.OpenClosePanel.OnOpenFinishedEvent += OpenBattleTimesPanel;

            if (isSingleMatch)
            {
                // The close trigger is enabled before the battle-times panel opens so the player
                // can close it; that close event moves the chain on to the score panel.
                battleTimesPanel.EnableCloseTrigger = true;
                battleTimesPanel.OpenClosePanel.OnCloseFinishedEvent += OpenScoreChangedPanel;

                scoreChangePanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            }
            else
            {
                // The flag is set in both branches, so a value from an earlier result is never
                // reused.
                battleTimesPanel.EnableCloseTrigger = false;
                battleTimesPanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            }

        	// Every hook is added before the first panel opens, so no open-finished event is
        	// missed.
        	OpenWinPanel();
        }
        else
        {
			//设置打开完成监听
			losePanel.OpenClosePanel.OnOpenFinishedEvent += OpenBattleTimesPanel;

            // The lose branch wires the same chain; only the first panel differs.
            if (isSingleMatch)
            {
                battleTimesPanel.EnableCloseTrigger = true;
                battleTimesPanel.OpenClosePanel.OnCloseFinishedEvent += OpenScoreChangedPanel;

                scoreChangePanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            }
            else
            {
                battleTimesPanel.EnableCloseTrigger = false;
                battleTimesPanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            }

			OpenLosePanel();
        }
    }

	/// <summary>
	/// 打开胜利面板
	/// </summary>
	private void OpenWinPanel()
	{
		// Unlike the soul trial controller, the buffer is cleared before the before-open delegates
		// run.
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

		List<FighterMin> enemyList = GameManager.Instance.BattlePrepareMgr.EnemyGroup.FighterList;

		for (int i = 0; i < enemyList.Count; i++)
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
        TopArenaMgr topArenaMgr = GameManager.Instance.TopArenaMgr;

        TopArenaMgr.BattleTimes battleTimes = topArenaMgr.GetCurBattleTimes();
        // Localized string 104522 is formatted with the win and lose counts, and the result is
        // inserted into string 104515 to form the title.
        string winTimes = string.Format(LanUtil.GetLanStr(104522), battleTimes.win, battleTimes.lose);
       
        string titleString = string.Format(LanUtil.GetLanStr(104515), winTimes);
        // The change value is 0 because this panel shows only the record.
        battleTimesPanel.SetScoreChange(titleString, 0);

        battleTimesPanel.OpenClosePanel.OpenPanel(); 
    }

    //打开分数改变的面板
    private void OpenScoreChangedPanel()
    {
        // FirstPanelOpenEvent runs only in the no-opponent chain, just before the score panel is
        // filled.
        EventDelegate.Execute(FirstPanelOpenEvent);

        TopArenaMgr topArenaMgr = GameManager.Instance.TopArenaMgr;
		int curScore = topArenaMgr.CurScore;
        // For example, a previous score of 1200 and a current score of 1230 give a change of 30;
        // the title shows 1230.
        int deltScore = curScore - topArenaMgr.PreScore;

        string titleString = string.Format(LanUtil.GetLanStr(104513), curScore);
        scoreChangePanel.SetScoreChange(titleString, deltScore);
        scoreChangePanel.OpenClosePanel.OpenPanel();
    }

    //打开按钮区域面板
    private void OpenButtonAreaPanel()
    {
        buttonAreaPanel.SetButtons(false, true, SystemType.TopArena, false);
		buttonAreaPanel.OpenClosePanel.OpenPanel();

		// Removing the hooks ends the chain; OnTopArenaFinished adds them again for the next
		// result.
		UnsubscribePanelEvent();
	}
}
