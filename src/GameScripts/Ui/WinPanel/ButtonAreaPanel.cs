/*
 * Button bar for the result screen. SetButtons chooses which buttons show, and each click handler
 * moves on to a replay, the next level, a chosen main-scene system, or the damage statistics
 * panel. Replays pass several checks before RestartLevelUtility.Restart runs: next-scene unlock
 * state, an assist-character confirmation, and the health cost. The other navigation handlers set
 * the main-scene system and then end the battle if it is still running.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class ButtonAreaPanel : MonoBehaviour
{
    public UIButton againBtn;
    public UIButton homeBtn;
    public UIButton selectLevelBtn;
    public UIButton okBtn;
    public UIButton nextLevelBtn;
    public UIGrid grid;
    public UIButton btnDamage;

    private OpenClosePanel _selfOpenClosePanel;
    private SystemType _type;
    /// <summary>
    /// Level to play, set by the again and next-level handlers and read by StartLevel, possibly
    /// only after a yes/no confirmation.
    /// </summary>
    private int _playLevel; 

    public OpenClosePanel OpenClosePanel
    {
        get { return _selfOpenClosePanel; }
    }

    /// <summary>
    /// If any button or the grid is unbound, Awake returns before caching the panel, so
    /// OpenClosePanel stays null and no click handlers are registered.
    /// </summary>
    private void Awake()
    {
        if (againBtn == null ||
            homeBtn == null ||
            selectLevelBtn == null ||
            okBtn == null ||
            grid == null||
            nextLevelBtn == null || 
            btnDamage == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenFinishedEvent += OnPanelOpenFinished;

        // Register button event.
        EventDelegate.Add(againBtn.onClick, OnPlayAgainClick);
        EventDelegate.Add(homeBtn.onClick, ReturnToMain);
        EventDelegate.Add(selectLevelBtn.onClick, SelectLevel);
        EventDelegate.Add(okBtn.onClick, OnOKClick);
        EventDelegate.Add(nextLevelBtn.onClick, OnPlayNextLevelBtnClick);
        EventDelegate.Add(btnDamage.onClick, OnDamageRankClick);
    }

    private void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenFinishedEvent -= OnPanelOpenFinished;
        }
    }

    private void OnPanelOpenFinished()
    {
    }

    /// <summary>
    /// Again, home and select-level share one flag. The damage button ignores the arguments and
    /// follows the ShowDamage setting of the current battle system type, showing only when the
    /// value is 1. The type is stored for OnOKClick.
    /// </summary>
    public void SetButtons(bool btnEnabled, bool okBtnEnabled, SystemType type = SystemType.None,
                            bool nextLevelBtnEnabled = false)
    {
        // Set the btn active state
        againBtn.gameObject.SetActive(btnEnabled);
        homeBtn.gameObject.SetActive(btnEnabled);
        selectLevelBtn.gameObject.SetActive(btnEnabled);
        okBtn.gameObject.SetActive(okBtnEnabled);
        nextLevelBtn.gameObject.SetActive(nextLevelBtnEnabled);

        var battleSystemType = Singleton<GameManager>.Instance.Battle.CurBattleSystemType;
        var systemGlobalConfig = Singleton<ConfigManager>.Instance.SystemGlobalConfig.GetConfigById((int)battleSystemType);
        btnDamage.gameObject.SetActive(systemGlobalConfig.ShowDamage == 1);

        // Update the button layout
        grid.repositionNow = true;

        _type = type;
    }

    #region Playing 
    private void OnPlayNextLevelBtnClick()
    {
        PlayNextLevel();
    }

    /// <summary>
    /// If PreLevel is not the last level of its scene, the next level is PreLevel + 1. For a last
    /// level, the next scene's state under the current difficulty must pass three checks, each of
    /// which shows a tip and returns without playing. If all pass, the next scene's first level is
    /// played.
    /// </summary>
    private void PlayNextLevel()
    {
        var gmr = Singleton<GameManager>.Instance;
        MissionMgr mission = gmr.Mission;
        int curLevel = mission.PreLevel;
        if (LevelConfigs.IsLastLevelOfScene(curLevel))
        {
            var config = Singleton<ConfigManager>.Instance;
            SceneConfigs sceneConfigs = config.Scene;
            int curSceneId = LevelConfigs.GetSceneIdByLevelId(curLevel);
            int nextSceneId = sceneConfigs.GetNextScene(curSceneId);
            LevelSceneState state = mission.GetLevelSceneState(nextSceneId, mission.Difficulty);
            AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
            if (state == LevelSceneState.NotMeetPrecondition)
            {
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(3817));
                return;
            }

            if (state == LevelSceneState.PlayerLevelNotMeet)
            {
                int requiredlevel = MissionMgr.GetSceneRequiredLevel(nextSceneId);
                alertMgr.OpenSimpleTips(string.Format(LanUtil.GetLanStr(3804), requiredlevel));
                return;
            }

            if (state == LevelSceneState.LowerDifficultySceneNotPass)
            {
                alertMgr.OpenSimpleTips(string.Format(LanUtil.GetLanStr(3816), nextSceneId));
                return;
            }

            var sceneConfig = sceneConfigs.GetConfigById(nextSceneId);
            _playLevel = sceneConfig.GetFirstLevel().Id;
        }
        else
        {
            _playLevel = curLevel + 1;
        }

        PlayLevel();
    }

    private void OnPlayAgainClick()
    {
        _playLevel = Singleton<GameManager>.Instance.Mission.PreLevel;
        PlayLevel();
    }

    /// <summary>
    /// When an assist character was used, playing waits for a yes on the confirmation panel; a no
    /// ends the flow.
    /// </summary>
    private void PlayLevel()
    {
        var hasUsedAssit = Singleton<GameManager>.Instance.AssistCharacterMgr.HasUsedAssistChracter;
        if (hasUsedAssit)
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(3819), PlayLevelConfirm);   
        }
        else
        {
           StartLevel();
        }
    }

    private void PlayLevelConfirm(bool isTrue)
    {
        if (!isTrue)
            return;

        StartLevel();
    }

    /// <summary>
    /// The cost comes from the level difficulty config for missions or the destiny fight config for
    /// destiny; for any other battle type it stays 0. With too little health, a tip is shown
    /// instead of restarting.
    /// </summary>
    private void StartLevel()
    {
        var gmr = Singleton<GameManager>.Instance;
        var healthCost = 0;
        var battleSystemType = gmr.Battle.CurBattleSystemType;
        if( battleSystemType == BattleSystemType.Mission )
        {
            var missionMgr = gmr.Mission;
            var levelDiffConfig = Singleton<ConfigManager>.Instance.LevelDifficulty.GetLevelDifficutyConfig((int)_playLevel, (int)missionMgr.Difficulty);
            healthCost = levelDiffConfig.Cost;
        }
        else if( battleSystemType == BattleSystemType.Destiny )
        {
            var destinyMgr = gmr.DestinyMgr;
            var destinyFightConfig = DestinyMgr.GetDestinyFightConfig((int)destinyMgr.CharacterId, (int)destinyMgr.FightDifficult);
            healthCost = destinyFightConfig.Cost;
        } 


        if (gmr.MainPlayer.PlayerInfo.Health < healthCost)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2317));
        }
        else
        {
            RestartLevelUtility.Restart(_playLevel);
        }
    }

    private void ReturnToMain()
    {
        MainSceneUIManager.SetCurSystem(SystemType.None,0,0);
        FinishBattle(true);
    }


    /// <summary>
    /// Does nothing unless auto game is on; in that case it returns to the main scene like the home
    /// button.
    /// </summary>
    public void AutoGame()
    {
        if ( !Singleton<AutoGameManager>.Instance.IsAutoGame )
            return;

        ReturnToMain();
    }


    /// <summary>
    /// Mission battles go to the level list with the current difficulty config id. Destiny battles
    /// go to the destiny system with parameter 0, and other types keep SystemType.None.
    /// </summary>
    private void SelectLevel()
    {
        var gmr = Singleton<GameManager>.Instance;
        var missionMgr = gmr.Mission;
        var battleSystemType = gmr.Battle.CurBattleSystemType;
        var systemType = SystemType.None;
        var param = 0;
        if( battleSystemType == BattleSystemType.Mission )
        {
            systemType = SystemType.Levels;
            param = missionMgr.DifficultyConfig.Id;

        }
        else if( battleSystemType == BattleSystemType.Destiny )
        {
            systemType = SystemType.Destiny;
             
        }
        MainSceneUIManager.SetCurSystem(systemType,param,0);
        FinishBattle(true);
    }
    #endregion

    /// <summary>
    /// Ends the battle only if it is still running, passing isEnd through.
    /// </summary>
    private void FinishBattle(bool isEnd)
    {
        var battle = Singleton<GameManager>.Instance.Battle;
        if (battle.IsInBattle)
        {
            battle.EndBattle(isEnd);
        }
    }

    private void OnOKClick()
    {
        // The second argument is 1 for SystemType.Unlimit and 0 otherwise; _type is the value
        // stored by SetButtons.
        var systemType = (_type == SystemType.Unlimit) ? 1 : 0;
        MainSceneUIManager.SetCurSystem(_type, systemType, 0);
        FinishBattle(true);
    }


    private void OnDamageRankClick( )
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.DamageStatisticsPanel,false);
    }

}
