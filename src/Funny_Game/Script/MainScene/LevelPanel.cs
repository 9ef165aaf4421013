/*
 * Drives the level-selection panel. When its OpenClosePanel starts opening, it rebuilds the level
 * list for the current battle scene and difficulty, syncs the Normal/Elite toggles, and shows or
 * hides the previous/next arrows. It listens to the mission manager for level and difficulty
 * changes, but refreshes only while the panel is open. Navigation goes through MoveScene, which
 * closes this panel before asking the scene UI manager to move. Scene ids are treated as 1-based,
 * so scene id N is shown by levelList[N - 1], and only that entry's panel is kept open.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// 关卡面板
[RequireComponent(typeof(OpenClosePanel))]
public class LevelPanel : MonoBehaviour 
{
    /// <summary>
    /// Cached in Awake. It stays null if any binding is missing, which is why OnDestroy checks it.
    /// </summary>
    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// One entry per battle scene, indexed by scene id minus one. Start collects each entry's
    /// OpenClosePanel in the same order.
    /// </summary>
    public LevelList[] levelList;
    public UIToggle normal;
    public UIToggle elite;
    public UISprite eliteSprite;
    public UIButton btnMain;
    public UIPlayTween nextLevel;
	public UIPlayTween preLevel;
    public UISprite labPreLevel;
    public UISprite labFight;
    public UISprite levelMask;
    public Color normalMaskColor;
    public Color eliteMaskColor;

    /// <summary>
    /// Inspector callbacks run after a user-driven switch: onNormal when switching to Normal, and
    /// onElite when switching to Elite without a scene move.
    /// </summary>
    public List<EventDelegate> onNormal = new List<EventDelegate>();
    public List<EventDelegate> onElite = new List<EventDelegate>();
    /// <summary>
    /// Run on every list refresh; UpdateLevelList picks the list that matches the current
    /// difficulty.
    /// </summary>
    public List<EventDelegate> onUpdateNormal = new List<EventDelegate>();
    public List<EventDelegate> onUpdateElite = new List<EventDelegate>();

    /// <summary>
    /// Parallel to levelList: element i is levelList[i]'s OpenClosePanel, filled in Start.
    /// </summary>
    private List<OpenClosePanel> _levelListOpenClosePanel = new List<OpenClosePanel>();

    private void Awake()
    {
        // If any binding is missing, the method returns before subscribing to anything, so the
        // panel never refreshes or reacts to clicks.
        if(levelList == null
            || btnMain == null
            || normal == null
            || elite == null
            || nextLevel == null
            || labPreLevel == null
            || labFight == null
            || preLevel == null
            || levelMask == null
            || eliteSprite == null
            )
        {
            if(Global.DEBUG)
            {
                Debug.LogError("CharpterLevelPanel has Component not bind");
            }
            return;
        }

        GameManager gameManager = GameManager.Instance;
        gameManager.Mission.OnCurLevelChangedEvent += OnCurLevelChanged;
        gameManager.Mission.OnDifficultyChangedEvent += OnDifficultyChanged;

        // Subscribing to open-start makes the list and toggles rebuild each time the panel opens.
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        EventDelegate.Add(btnMain.onClick, new EventDelegate.Callback(GotoMainScene));
        // UIToggle onChange fires when a toggle turns on and when it turns off; the handlers
        // filter on UIToggle.current.value.
        EventDelegate.Add(normal.onChange, new EventDelegate.Callback(ChangeToNormalDifficulty));
        EventDelegate.Add(elite.onChange, new EventDelegate.Callback(ChangeToEliteDifficulty));
    }

    private void Start()
    {
        MainSceneManager mainSceneManager = SceneSingleton<MainSceneManager>.Instance;
        mainSceneManager.FirstBattleScenePanningFinishedEvent += OnFirstBattleScenePanningFinished;

        for(int i = 0; i < levelList.Length; ++i)
        {
            LevelList list = levelList[i];
            OpenClosePanel  ocp = list.GetComponent<OpenClosePanel>();
            _levelListOpenClosePanel.Add(ocp);
        }
    }

	private void OnDestroy()
	{
		if (_openClosePanel != null)
		{
			_openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
		}
		MainSceneManager mainScene = SceneSingleton<MainSceneManager>.Instance;
		if (mainScene != null)
		{
			mainScene.FirstBattleScenePanningFinishedEvent -= OnFirstBattleScenePanningFinished;
		}

		GameManager gm = Singleton<GameManager>.Instance;
		if (gm != null)
		{
			gm.Mission.OnCurLevelChangedEvent -= OnCurLevelChanged;
			gm.Mission.OnDifficultyChangedEvent -= OnDifficultyChanged;
		}
	}

    // 难度改变
    private void OnDifficultyChanged()
    {
        // Changes that arrive while the panel is closed are ignored, because OnPanelStartOpen
        // rebuilds everything on the next open.
        if(!_openClosePanel.IsOpened)
        {
            return;
        }
        UpdateLevelList();
    }

    private void OnCurLevelChanged()
    {
        if(!_openClosePanel.IsOpened)
        {
            return;
        }

        int sceneId = SceneSingleton<MainSceneManager>.Instance.CurBattleSceneId;
        // Example: scene id 3 refreshes the selection in levelList[2].
        int index = sceneId - 1;
        levelList[index].UpdateSelectLevel();
    }

    // 自动化
    public void AutoGame()
    {
        // Does nothing unless auto-play is active; otherwise it forwards to the level list of the
        // current scene (scene id minus one).
        if(!AutoGameManager.Instance.IsAutoGame)
        {
            return;
        }

        int sceneId = SceneSingleton<MainSceneManager>.Instance.CurBattleSceneId;
        int index = sceneId - 1;
        levelList[index].AutoGame();
    }

    private void OnPanelStartOpen(object param)
    {
        // The list is rebuilt for the current difficulty first, then the toggles are set to match
        // that difficulty.
        UpdateLevelList();
        UpdateDifficultyToggle();
    }

    public void GotoPreScene()
    {
        int curSceneId = SceneSingleton<MainSceneManager>.Instance.CurBattleSceneId;
        int preSceneId = ConfigManager.Instance.Scene.GetPrevScene(curSceneId);

        // From scene 1 the previous step is the player scene rather than a battle scene, so
        // preSceneId is used only for later scenes.
        if (curSceneId == 1)
        {
            MoveToPlayerScene();
        }
        else
        {
            MoveScene(SceneType.BattleScene, preSceneId);
        }
    }

    public void GotoNextScene()
    {
        MissionMgr missionMgr = GameManager.Instance.Mission;
        int curSceneId = SceneSingleton<MainSceneManager>.Instance.CurBattleSceneId;
        int nextSceneId = ConfigManager.Instance.Scene.GetNextScene(curSceneId);

        // The next scene is checked against the current difficulty; each blocking state shows a
        // tip and leaves the player where they are.
        LevelSceneState levelSceneState = missionMgr.GetLevelSceneState(nextSceneId, missionMgr.Difficulty);

        AlertMgr alertMgr = AlertMgr.Instance;
        if (levelSceneState == LevelSceneState.NotMeetPrecondition)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(3817), null);
            return;
        }
        else if (levelSceneState == LevelSceneState.PlayerLevelNotMeet)
        {
            // The tip is formatted with the scene's required player level.
            int levelLimit = MissionMgr.GetSceneRequiredLevel(nextSceneId);
            alertMgr.OpenSimpleTips(String.Format(LanUtil.GetLanStr(3804), levelLimit), null);
            return;
        }
        else if (levelSceneState == LevelSceneState.LowerDifficultySceneNotPass)
        {
            alertMgr.OpenSimpleTips(String.Format(LanUtil.GetLanStr(3816), nextSceneId), null);
            return;
        }
        // Reached only when none of the three blocking states applies.
        MoveScene(SceneType.BattleScene, nextSceneId);
    }
    // 第一个关卡移动结束后，移动到玩家场景
    private void OnFirstBattleScenePanningFinished()
    {
        // The move is queued on the timer manager with zero delay on unscaled time, instead of
        // being called inside the event.
        Singleton<TimerEventMgr>.Instance.Add(0f, MoveToPlayerScene, TimeType.Unscaled);
    }

    private void MoveToPlayerScene()
    {
        SceneType type = SceneSingleton<MainSceneManager>.Instance.PlayerSceneType;
        MoveScene(type);
    }

    private void GotoMainScene()
    {
        MainSceneManager mainScene = SceneSingleton<MainSceneManager>.Instance;
        mainScene.MoveToFirstBattleScene();
    }

    /// <summary>
    /// param is the target battle scene id; moves to non-battle scenes leave it at 0.
    /// </summary>
    private void MoveScene(SceneType sceneType, int param = 0)
    {
        _openClosePanel.ClosePanel();
        SceneSingleton<MainSceneUIManager>.Instance.MoveToScene(sceneType, false, param);
    }

    private void UpdateArrow()
    {
        MainSceneManager mainScene = SceneSingleton<MainSceneManager>.Instance;
        int curSceneId = mainScene.CurBattleSceneId;
        ConfigManager cf = ConfigManager.Instance;
        // On the first configured scene the fight label replaces the previous-level label.
        if(curSceneId == cf.Scene.GetFirstScene().SceneId)
        {
            labFight.gameObject.SetActive(true);
            labPreLevel.gameObject.SetActive(false);
        }
        else
        {
            labFight.gameObject.SetActive(false);
            labPreLevel.gameObject.SetActive(true);
        }
        preLevel.PlayForward();
        // When IsShowNextBtn is false the next arrow is hidden, not just left without its tween.
        bool isShowNextBtn = IsShowNextBtn();
        nextLevel.gameObject.SetActive(isShowNextBtn);
        if (isShowNextBtn)
        {
            nextLevel.PlayForward();
        }
    }
    // 是否显示下一关按钮， 最后一关不显示
    private bool IsShowNextBtn()
    {
        MissionMgr mission = GameManager.Instance.Mission;
        int lastSceneId = ConfigManager.Instance.Scene.GetLastScene().SceneId;
        int curSceneId = SceneSingleton<MainSceneManager>.Instance.CurBattleSceneId;
        // There is no next button on the last configured scene or on any scene beyond it.
        if(curSceneId >= lastSceneId)
        {
            return false;
        }
        // Otherwise the button shows only once the current scene is passed in the current
        // difficulty; for example, on Elite, a scene passed only on Normal hides it.
        bool isOpen = mission.IsScenePassed(mission.Difficulty, curSceneId);
        return isOpen;
    }

    // 关卡难度Toggle进入界面时待选项的更新
    private void UpdateDifficultyToggle()
    {
        MissionMgr mission = GameManager.Instance.Mission;
        if(mission.Difficulty == LevelDifficulty.Normal)
        {
            normal.value = true;
        }
        else if( mission.Difficulty == LevelDifficulty.Elite && mission.IsHardLevelOpen() )
        {
            elite.value = true;
        }

        bool isOpen = mission.IsHardLevelOpen();
        elite.enabled = isOpen;
        // A locked Elite toggle is disabled and its sprite is drawn with the desaturate material;
        // null restores the default material.
        eliteSprite.CustomMaterial = isOpen? null: UIManager.Instance.DesaturateMaterial;
    }

	// 关卡Toggle点击响应事件
    private void ChangeToNormalDifficulty()
	{
        // Skips calls made while the panel is closed, and the call for a toggle turning off.
        if(!_openClosePanel.IsOpened || !UIToggle.current.value)
        {
            return;
        }
		MissionMgr mission = GameManager.Instance.Mission;
		LevelDifficulty difficulty = mission.Difficulty;

		// Re-selecting the current difficulty does nothing, so onNormal runs only on an actual
		// change.
		if (difficulty == LevelDifficulty.Normal)
		{
			return;
		}

		mission.Difficulty = LevelDifficulty.Normal;
        EventDelegate.Execute( onNormal );
	}

    private void ChangeToEliteDifficulty()
	{
        if(!_openClosePanel.IsOpened || !UIToggle.current.value)
        {
            return;
        }
		MissionMgr mission = GameManager.Instance.Mission;
		if (mission.Difficulty == LevelDifficulty.Elite)
		{
			return;
		}
		mission.Difficulty = LevelDifficulty.Elite;
		// 切到新难度时转到该难度最新开启的关卡场景。
		int newSceneId = mission.GetNewestUnlockedScene(mission.Difficulty);
		// Example: on scene 5 with Elite unlocked up to scene 3, the panel moves to scene 3. If
		// the newest Elite scene is 5 or later, it stays and runs onElite instead.
		if (newSceneId < SceneSingleton<MainSceneManager>.Instance.CurBattleSceneId)
		{
            MoveScene(SceneType.BattleScene, newSceneId);
		}
		else
		{
            EventDelegate.Execute(onElite);
		}
	}

    // 更新关卡列表
    private void UpdateLevelList()
    {
        // Real time is sampled here so the log at the end can report how long the refresh took.
        float time = Time.realtimeSinceStartup;
        MissionMgr missionMgr = GameManager.Instance.Mission;
        LevelDifficulty difficulty = missionMgr.Difficulty;
        bool isNormal = difficulty == LevelDifficulty.Normal;
        // The mask tint marks the difficulty: normalMaskColor for Normal, eliteMaskColor
        // otherwise.
        levelMask.color = isNormal ? normalMaskColor : eliteMaskColor;

        List<EventDelegate> updateList = isNormal ? onUpdateNormal : onUpdateElite;
        EventDelegate.Execute(updateList);

        int curBattleSceneId = SceneSingleton<MainSceneManager>.Instance.CurBattleSceneId;
        // Exactly one level list stays open: the one at curBattleSceneId - 1. An already-open list
        // is refreshed in place; otherwise it is opened with the scene id as its parameter. Every
        // other list is closed.
        for (int i = 0; i < _levelListOpenClosePanel.Count; ++i)
        {
            OpenClosePanel ocp = _levelListOpenClosePanel[i];
            if (i == (curBattleSceneId - 1))
            {
                if (ocp.IsOpened)
                {
                    levelList[i].UpdateLevelList(curBattleSceneId);
                }
                else
                {
                    ocp.Open(false, curBattleSceneId, null);
                }
            }
            else
            {
                ocp.ClosePanel();
            }
        }

        // Arrows are updated after the lists, so both reflect the same scene and difficulty.
        UpdateArrow();

        if (Global.LOG)
        {
            Debug.Log(string.Format("Finish update level panel, elapsed: {0}", Time.realtimeSinceStartup - time));
        }
    }
}
