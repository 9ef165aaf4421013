/*
 * Shows the soul trial result when the trial manager raises its finished event. The controller
 * opens its own panel first. On success it fills the win panel with the player's fighters and
 * opens it after a delay. On failure it fills the lose panel with the enemy fighters and opens it
 * along with the increase panel. In both cases it hooks the result panel's open-finished event so
 * that, once that panel has finished opening, the button area opens and the hooks are removed. The
 * avatar list is a reused buffer, cleared before each fill.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 心之试炼胜利消息部分ui控制器
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class SoulTrialWinController : MonoBehaviour
{
	/// <summary>
	/// 用于控制窗口的所有字属性
	/// </summary>
	public WinPanel winPanel;
	/// <summary>
	/// 用于控制返回按钮的显示，本面板会控制其打开
	/// </summary>
	public ButtonAreaPanel buttonAreaPanel;
	/// <summary>
	/// 在胜利面板打开之前执行的委托链
	/// </summary>
	public List<EventDelegate> BeforePanelOpenEvent;
	/// <summary>
	/// 用于控制失败面板
	/// </summary>
	public LosePanel losePanel;
	/// <summary>
	/// 提升实力面板
	/// </summary>
	public IncreaseApproachPanel increasePanel;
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
		// If any bound panel is missing, Awake returns before caching the OpenClosePanel and
		// before subscribing, so this controller never reacts to trial results; the error is
		// logged only in debug builds.
		if ((null == winPanel) 
			|| (null == buttonAreaPanel) 
			|| (null == losePanel) 
			|| (null == increasePanel))
		{
			if (Global.DEBUG)
			{
				Debug.LogError("Bind Error: bind objects can not be null.");
			}

            return;
		}
		_selfOpenClosePanel = GetComponent<OpenClosePanel>();

		//该界面处理时间或事件
		SoulTrialMgr soulTrialMgr = GameManager.Instance.SoulTrialMgr;
		// The handler stays subscribed for the controller's lifetime; OnDestroy removes it only
		// while GameManager.Instance is non-null.
		soulTrialMgr.OnSoulTrialFinishedEvent += OnSoulTrialFinished;
	}

	private void OnDestroy()
	{
		// Removing the panel hooks here covers destruction before a result panel has finished
		// opening.
		UnsubscribePanelEvent();

		GameManager gameManager = GameManager.Instance;

		if (gameManager != null)
		{
			gameManager.SoulTrialMgr.OnSoulTrialFinishedEvent -= OnSoulTrialFinished;
		}
	}

	//取消订阅面板事件
	private void UnsubscribePanelEvent()
	{
		if (null != winPanel)
		{
			winPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
		}

		if (null != losePanel)
		{
			losePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
		}
	}

	/// <summary>
	/// 战斗结束
	/// </summary>
    private void OnSoulTrialFinished(bool isSuccess)
    {
		// The container panel opens before either result panel, in both branches.
		_selfOpenClosePanel.OpenPanel();

        //打开整个胜利的面板
        if (isSuccess)
        {
			// The hook is added before OpenWinPanel schedules the open, so the open-finished event
			// cannot fire before the hook exists.
			winPanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;

        	OpenWinPanel();
        }
        else
        {
			//设置打开完成监听
			losePanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;

			// The buffer is shared with OpenWinPanel; clearing it drops fighters left from an
			// earlier fill.
			_avatarList.Clear();
			List<FighterMin> enemyList = GameManager.Instance.BattlePrepareMgr.EnemyGroup.FighterList;

			for(int i = 0; i < enemyList.Count; i++)
			{
				FighterMin fighterMin = enemyList[i];
				int id = fighterMin.Id;
				int stage = fighterMin.Stage;
				_avatarList.Add(new AvatarInfo { characterId = id, characterStage = stage });
			}

			losePanel.SetPanel(_avatarList);
            losePanel.OpenClosePanel.OpenPanel();

			// The increase panel opens right after the lose panel, but only the lose panel's
			// open-finished event leads to the button area.
			increasePanel.OpenClosePanel.OpenPanel();
        }
    }

	/// <summary>
	/// 打开胜利面板
	/// </summary>
	private void OpenWinPanel()
	{
		// The before-open delegates run before the avatars are set and before the delayed open is
		// scheduled.
		EventDelegate.Execute(BeforePanelOpenEvent);

		_avatarList.Clear();
		List<FighterMin> fighterList = GameManager.Instance.BattlePrepareMgr.SelfGroup.FighterList;

		for (int i = 0; i < fighterList.Count; i++)
		{
			FighterMin fighterMin = fighterList[i];
			int id = fighterMin.Id;
			int stage = fighterMin.Stage;
			_avatarList.Add(new AvatarInfo { characterId = id, characterStage = stage });
		}

		winPanel.SetAvatar(_avatarList);

		// The win panel opens through the timer manager after delayOpenTime, using
		// TimeType.Unscaled; the lose path has no such delay.
		Singleton<TimerEventMgr>.Instance.Add(
			delayOpenTime,
			winPanel.OpenClosePanel.OpenPanel,
			TimeType.Unscaled);
	}

	/// <summary>
	/// 打开按钮区域面板
	/// </summary>
	private void OpenButtonAreaPanel()
	{
		// Screen recording stops once the win or lose panel has finished opening, at the moment
		// the button area appears.
		Singleton<ScreenRecordMgr>.Instance.StopRecording();
        buttonAreaPanel.SetButtons(false, true, SystemType.Soultrial, false);
        buttonAreaPanel.OpenClosePanel.OpenPanel();

		// Both hooks are removed, so a later open of the win or lose panel does not reopen the
		// button area until OnSoulTrialFinished adds them again.
		UnsubscribePanelEvent();
	}
}
