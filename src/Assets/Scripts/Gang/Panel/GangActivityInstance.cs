/*
 * One entry in the gang activity list, bound to a single activity config by InitActivity and
 * refreshed by UpdateActivity. It shows one of three states. Locked shows the unlock condition and
 * no buttons. Unlocked but not opened shows the open button for allowed jobs, or a not-open label
 * otherwise. Opened shows the enter button, the remaining time and the damage progress on the
 * boss. Enter makes the activity current, prepares a gang-activity battle against its boss and
 * opens the single battle panel.
 */
using UnityEngine;

public class GangActivityInstance :MonoBehaviour {
	public CharacterInfoController headIcon;

	public UILabel levelName;
	public UILabel reward;
	public UISprite progressBar;
	public UILabel unlockCondition;
    public UILabel openCondition;
	public UILabel remainTimeInfo;
	public UILabel progressText;
	public UILabel progressPercentLabel;

	public UIButton openBtn;
	public UIButton enterBtn;

	public GameObject unlockConditionRoot;
    public GameObject unOpenLabelObj;

	public GangActivityPanel gangActivityPanel;
	
	int _activityID;
	public int ActivityId
	{
		get
		{
			return _activityID;
		}
	}

	void Awake() {
		// On a missing binding Awake returns before the button listeners are added.
		if (headIcon == null
            || levelName == null || reward == null || progressBar == null
            || unlockCondition == null || openCondition == null
            || remainTimeInfo == null || unlockConditionRoot == null) {
			if (Global.DEBUG) {
				Debug.LogError("Bind Error: bind objects can not be null.");
			}
			return;
		}
		EventDelegate.Add(openBtn.onClick, OnOpenClick);
		EventDelegate.Add(enterBtn.onClick, OnEnterClick);
	}

	void OnOpenClick()
	{
		GangActivityMgr gangActivityMgr = Singleton<GameManager>.Instance.GangActivityMgr;
		OpenGangActivityResult result = gangActivityMgr.OpenGangActivity(_activityID);

		// Only the NotEnoughActive result gets a tip from this handler; GangActivityPanel shows
		// tips for the gang manager's open-activity result event.
		if (result == OpenGangActivityResult.NotEnoughActive)
		{
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4622));
		}
	}

	void OnEnterClick()
	{
		GameManager gameMgr = Singleton<GameManager>.Instance;
		gameMgr.GangActivityMgr.CurActivityId = _activityID;

		int monsterId = GangActivityMgr.GetActivityBoss(_activityID);

		// The battle is prepared against the activity's boss with the manager's fighting
		// character, and the gang panel is passed along when the battle panel is opened.
		gameMgr.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.GangActivity, 
		                                            gameMgr.GangActivityMgr.FightingCharacter, 
		                                            monsterId, null);

		UIManager uiMgr = Singleton<UIManager>.Instance;
		OpenClosePanel gangPanel = uiMgr.GetPanel(PanelType.GangPanel);
		uiMgr.OpenPanel(PanelType.SingleBattlePanel, false, null, gangPanel);
	}

	public void InitActivity(GangInstanceConfig config)
	{
		_activityID = config.Id;
		int bossId = GangActivityMgr.GetActivityBoss(config.Id);

		headIcon.SetCharacter(bossId, config.MonsterLevel, 0, 0);
		levelName.text = LanUtil.GetLanStr(config.Name);

		reward.text = string.Format(LanUtil.GetLanStr(4648), config.Reward);
		unlockCondition.text = LanUtil.GetLanStr(config.InactiveDesc);
		openCondition.text = string.Format(LanUtil.GetLanStr(4649), config.Open);

		ResetActivity();
	}

	/// <summary>
	/// The locked look hides both buttons and the timer, shows the unlock condition and zeroes the
	/// progress.
	/// </summary>
	void ResetActivity()
	{
		openBtn.gameObject.SetActive(false);
		enterBtn.gameObject.SetActive(false);
		unlockConditionRoot.SetActive(true);
		remainTimeInfo.gameObject.SetActive(false);
		UpdateProgress(0, 0);
	}

	public void UpdateActivity()
	{
		GangActivityMgr gangActivityMgr = Singleton<GameManager>.Instance.GangActivityMgr;
		// A locked activity returns after ResetActivity; otherwise the unlock condition is hidden,
		// and the opened/not-opened branch decides the buttons and progress.
		if (!gangActivityMgr.IsActivityUnlocked(_activityID))
		{
			ResetActivity();
			return;
		}

		if (gangActivityMgr.IsActivityOpened(_activityID))
		{
			UpdateActivityCloseTime();
			int monsterId = GangActivityMgr.GetActivityBoss(_activityID);

			ActivityInfo info = gangActivityMgr.GetActivityInfoById(_activityID);
			// Progress compares the activity's remaining Hp with the boss's configured Hp.
			UpdateProgress(monsterId, info.Info.Hp);
			
			enterBtn.gameObject.SetActive(true);
			openBtn.gameObject.SetActive(false);
            unOpenLabelObj.SetActive(false);

			remainTimeInfo.gameObject.SetActive(true);
		}
		else
		{
			UpdateOpenActivityState();
			UpdateProgress(0, 0);
		}

		unlockConditionRoot.SetActive(false);
	}

	void UpdateOpenActivityState()
	{
		GameManager gameMgr = Singleton<GameManager>.Instance;
		// The job decides whether the open button is shown; active points only decide the
		// open-condition color, 13 when enough and 14 otherwise.
		if(GangActivityMgr.CheckCanOpenActivityByJob(gameMgr.GangMgr.SelfMemberInfo.Job))
		{
			int colorId = gameMgr.GangActivityMgr.HasEnoughActiveToOpen(_activityID)
				? 13 : 14;
			openCondition.color = Singleton<ColorConfig>.Instance.GetColor(colorId);

			openBtn.gameObject.SetActive(true);
			unOpenLabelObj.SetActive(false);
		}
		else
		{


			openBtn.gameObject.SetActive(false);

            unOpenLabelObj.SetActive(true);
		}
		
		enterBtn.gameObject.SetActive(false);
		remainTimeInfo.gameObject.SetActive(false);
	}

	public void UpdateActivityCloseTime()
	{
		ActivityInfo activityInfo = Singleton<GameManager>.Instance.GangActivityMgr
			.GetActivityInfoById(_activityID);

		// The remaining time is rounded to an int. A value that rounds to 0, such as 0.4, is
		// treated as ended: progress is zeroed and the not-opened controls are shown.
		int leftTime = Mathf.RoundToInt(activityInfo.ActivityCloseLeftTime);

		if (leftTime == 0)
		{
			UpdateProgress(0, 0);
			UpdateOpenActivityState();
			return;
		}

		string timeStr = StringBuilderExtension.TimeToString7(leftTime, TimePrecision.Minute);

		remainTimeInfo.text = string.Format(LanUtil.GetLanStr(4652), timeStr);
	}

	void UpdateProgress(int monsterID, int remainHp)
	{
		// remainHp 0 is also the reset value callers pass, so it shows 0% and progressText 0/1
		// without looking up the monster or dividing.
		if (remainHp == 0)
		{
			progressBar.fillAmount = 0;
			progressPercentLabel.text = string.Format(LanUtil.GetLanStr(4004), 0);
			progressText.text = string.Format(LanUtil.GetLanStr(1004), 0, 1);
			return;
		}

		MonsterConfig monsterConfig = Singleton<ConfigManager>.Instance.MonsterConfig
			.GetConfigById(monsterID);

		// The bar shows damage done. For example, a boss Hp of 10000 with 2500 left gives a
		// remainPercent of 0.25 and a fill of 0.75.
		float remainPercent = (float) remainHp / (float)monsterConfig.Hp;
		float damagePercent = 1 - remainPercent;

		progressBar.fillAmount = damagePercent;

		progressPercentLabel.text = string.Format(LanUtil.GetLanStr(4717), damagePercent);
		progressText.text = string.Format(LanUtil.GetLanStr(1004), 1, 1);
	}
}
