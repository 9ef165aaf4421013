/*
 * Drives the in-level pause panel. It opens and closes its OpenClosePanel when LevelManager raises
 * the scene-pause event, and on each open it shows either mission star goals or a battle-mode
 * description. Its buttons resume the scene, exit the level or restart it. A restart passes one or
 * two yes/no dialogs and a health-cost check, then cancels the level without settlement. The
 * _isRestart flag carries that request across the cancellation: when the mission or destiny
 * finished event fires, TryRestartLevel sees the flag, clears it and restarts. Application pause
 * is also routed here, so backgrounding can pause the scene when the battle type's config allows
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Start fetches OpenClosePanel with GetComponent and subscribes to it without a null check, so
/// this attribute keeps that component on the same object.
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class LevelPausePanel : MonoBehaviour
{
    #region properties
    public UIButton btnContinue;
    public UIButton btnExit;
    public UIButton btnAgain;

    public UILabel lableBattleDes;

    /// <summary>
    /// Parent of the star rows; it is visible only for Mission battles.
    /// </summary>
    public UIWidget starNode;
    /// <summary>
    /// starList and starDesList are indexed in parallel by star-condition index, and SetStarInfo
    /// expects each to hold at least as many entries as the level's EvaluateStar array.
    /// </summary>
    public List<UISprite> starList;
    public List<UILabel> starDesList;

    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Set only after a confirmed restart passes the health check, cleared on every open, and
    /// consumed once by TryRestartLevel.
    /// </summary>
    private bool _isRestart;
    #endregion

    #region function
    private void Start()
    {
        // The check only logs, and only when Global.DEBUG is set; the subscriptions below run
        // either way.
        if(btnContinue == null || btnExit == null || btnAgain == null || lableBattleDes == null || starNode == null)
        {
            if(Global.DEBUG) Debug.LogError("LevelPausePanel component not bind!");
        }

        EventDelegate.Add(btnContinue.onClick, OnSceneResume);
        EventDelegate.Add(btnExit.onClick, OnExitClick);
        EventDelegate.Add(btnAgain.onClick, OnRestartLevelClick);

        _openClosePanel = GetComponent<OpenClosePanel>();
        // Subscribing to the open event refreshes the stars, description and restart button every
        // time the panel opens, not just once.
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        LevelManager _levelMgr = Singleton<LevelManager>.Instance;
        // The application-pause handler may request a scene pause, and the scene-pause handler is
        // what opens or closes this panel.
        _levelMgr.ApplicationPauseEvent += OnApplicationPause;
        _levelMgr.ScenePauseEvent += OnScenePause;

        GameManager _gm = Singleton<GameManager>.Instance;
        // These finish events complete a restart after CancelLevel(false) has ended the level;
        // they act only when _isRestart is set.
        _gm.Mission.OnLevelFinishedEvent += OnLevelFinished;
        _gm.DestinyMgr.DestinyFinishedEvent += OnDestinyFinished;
    }

    private void OnDestroy()
    {
        // Each singleton is null-checked before unsubscribing.
        LevelManager _levelMgr = Singleton<LevelManager>.Instance;
        if(_levelMgr != null)
        {
            _levelMgr.ScenePauseEvent -= OnScenePause;
            _levelMgr.ApplicationPauseEvent -= OnApplicationPause;
        }

        if(_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }

        GameManager _gm = Singleton<GameManager>.Instance;
        if(_gm != null)
        {
            _gm.Mission.OnLevelFinishedEvent -= OnLevelFinished;
            _gm.DestinyMgr.DestinyFinishedEvent -= OnDestinyFinished;
        }
    }

    /// <summary>
    /// Clearing _isRestart stops a request left from an earlier open from restarting later. Mission
    /// shows stars with restart enabled; Destiny shows the description with restart enabled; every
    /// other type shows the description with restart hidden.
    /// </summary>
    private void OnOpenStart(object param)
    {
        _isRestart = false;
        BattleSystemType curBattleSystemType = Singleton<GameManager>.Instance.Battle.CurBattleSystemType;
        if (curBattleSystemType == BattleSystemType.Mission)
        {
            starNode.gameObject.SetActive(true);
            lableBattleDes.gameObject.SetActive(false);
            btnAgain.gameObject.SetActive(true);
            SetStarInfo();
        }
        else
        {
            starNode.gameObject.SetActive(false);
            lableBattleDes.gameObject.SetActive(true);
            bool _isEnableRestart = curBattleSystemType == BattleSystemType.Destiny;
            btnAgain.gameObject.SetActive(_isEnableRestart);
            SetBattleDescription();
        }
    }

    private void OnSceneResume()
    {
        // Resumes by asking LevelManager to end the scene pause rather than by closing the panel
        // directly.
        Singleton<LevelManager>.Instance.ScenePause(false, true, false);
    }

    /// <summary>
    /// Maps the current battle type to a localized string id; a type not listed here leaves the
    /// label empty.
    /// </summary>
    private void SetBattleDescription()
    {
        BattleSystemType curBattleSystemType = Singleton<GameManager>.Instance.Battle.CurBattleSystemType;
        string battleStr = string.Empty;
        if(curBattleSystemType == BattleSystemType.SoulTrial)
        {
            battleStr = LanUtil.GetLanStr(3834);
        }
        else if(curBattleSystemType == BattleSystemType.Destiny)
        {
            battleStr = LanUtil.GetLanStr(3832);
        }
        else if(curBattleSystemType == BattleSystemType.MemoryRoad)
        {
            battleStr = LanUtil.GetLanStr(103005);
        }
        else if(curBattleSystemType == BattleSystemType.Unlimit)
        {
            battleStr = LanUtil.GetLanStr(103712);
        }
        else if(curBattleSystemType == BattleSystemType.AdvanceTrial)
        {
            battleStr = LanUtil.GetLanStr(105511);
        }
        lableBattleDes.text = battleStr;
    }

    /// <summary>
    /// Works in two passes. First, every configured star condition gets its text and the desaturate
    /// material. Then each star recorded in the level's clear info gets its material removed and
    /// its gradient back. Example: with 3 conditions and saved stars [0, 2], stars 0 and 2 are
    /// coloured and star 1 stays grey.
    /// </summary>
    private void SetStarInfo()
    {
        MissionMgr _missionMgr = Singleton<GameManager>.Instance.Mission;
        ConfigManager _configMgr = Singleton<ConfigManager>.Instance;
        LevelDifficultyConfig levelDifficutyConfig = _configMgr.LevelDifficulty.GetLevelDifficutyConfig(_missionMgr.CurLevel, (int)_missionMgr.Difficulty);
        EvaluateCondition[] starInfos = levelDifficutyConfig.EvaluateStar;
        // StarString maps a condition type to a text id. Types start at 1, hence the -1 below; a
        // condition of type 2 reads starStringIds[1].
        int[] starStringIds = _configMgr.LevelSetting.GetConfigById(1).StarString;
        for (int i = 0; i < starInfos.Length; i++)
        {
            starDesList[i].applyGradient = false;
            int strId = starStringIds[starInfos[i].type - 1];
            // The localized text is used as a format string, with the condition's count as its
            // argument.
            starDesList[i].text = string.Format(LanUtil.GetLanStr(strId), starInfos[i].count);
            starList[i].CustomMaterial = Singleton<UIManager>.Instance.DesaturateMaterial;
        }
        // A null result leaves every star grey from the first pass.
        ClearanceInfo info = _missionMgr.GetCurLevelClearInfo();
        if (info != null)
        {
            List<int> values = info.GetEvaluateStars();
            int index = 0;
            for (int i = 0; i < values.Count; i++)
            {
                index = values[i];
                // Saved indices beyond the configured conditions are logged and skipped rather
                // than indexing past the star lists; with 3 conditions, index 3 is skipped.
                if (index >= starInfos.Length)
                {
                    if (Global.DEBUG) Debug.LogWarning(string.Format("invalid startIndex:{0}", index));
                    continue;
                }
                starList[index].CustomMaterial = null;
                starDesList[index].applyGradient = true;
            }
        }
    }

    /// <summary>
    /// The result goes back to LevelManager. It is true only when isPaused is true, the panel is
    /// valid to open, and the config for this battle type allows pausing. A resume (isPaused false)
    /// never calls ScenePause and returns false.
    /// </summary>
    private bool OnApplicationPause(bool isPaused)
    {
        if(!_openClosePanel.IsValidToOpen)
        {
            return false;
        }
        
        BattleSystemType curBattleSystemType = Singleton<GameManager>.Instance.Battle.CurBattleSystemType;
        
        // The battle type's enum value is used as the config id.
        SystemGlobalConfig systemGlobalConfig = Singleton<ConfigManager>.Instance.SystemGlobalConfig.GetConfigById((int)curBattleSystemType);
        // A Pause value of 0 disables pausing for this battle type.
        if(systemGlobalConfig.Pause == 0)
        {
            return false;
        }

        if(isPaused)
        {
            Singleton<LevelManager>.Instance.ScenePause(isPaused, true, false);
        }
        return isPaused;
    }

    private void OnScenePause(bool isScenePause, bool isOpenPanel)
    {
        // Only a pause that also asks for the panel opens it; every other combination closes it,
        // including a pause without the panel.
        if(isScenePause && isOpenPanel)
        {
            _openClosePanel.OpenPanel();
        }
        else
        {
            _openClosePanel.ClosePanel();
        }
    }

    private void OnLevelFinished(bool isSuccess)
    {
        // Mission restarts pass Mission.PreLevel; destiny restarts use the default level of 0.
        int level = Singleton<GameManager>.Instance.Mission.PreLevel;
        TryRestartLevel(level);
    }

    private void OnDestinyFinished(bool isSuccess)
    {
        TryRestartLevel();
    }

    /// <summary>
    /// Does nothing unless a restart was requested. The flag is cleared before Restart, so repeated
    /// finish events restart only once.
    /// </summary>
    private void TryRestartLevel(int level = 0)
    {
        if(!_isRestart)
        {
            return;
        }

        _isRestart = false;
        RestartLevelUtility.Restart(level);
    }

    /// <summary>
    /// Restart chain: confirm, then a second confirm if an assist character was used, then the
    /// health check, then cancel with _isRestart set.
    /// </summary>
    private void OnRestartLevelClick()
    {
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(3837), RestartLevel);
    }

    private void RestartLevel(bool yesOrNo)
    {
        if(yesOrNo)
        {
            GameManager _gm = Singleton<GameManager>.Instance;
            bool _hasUsedAssitChracter = _gm.AssistCharacterMgr.HasUsedAssistChracter;
            if(_hasUsedAssitChracter)
            {
                Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(3819), OnRestartLevelConfirm);
            }
            else
            {
                RestartLevelCheckHealth();
            }
        }
    }

    private void OnRestartLevelConfirm(bool yesOrNo)
    {
        if(yesOrNo)
        {
            RestartLevelCheckHealth();
        }
    }

    /// <summary>
    /// The cost depends on the battle type: Mission reads its difficulty config and Destiny reads
    /// its fight config, while other types keep a cost of 0.
    /// </summary>
    private void RestartLevelCheckHealth()
    {
        GameManager _gm = Singleton<GameManager>.Instance;
        int cost = 0;
        BattleSystemType type = _gm.Battle.CurBattleSystemType;
        if(type == BattleSystemType.Mission)
        {
            cost = _gm.Mission.DifficultyConfig.Cost;
        }
        else if(type == BattleSystemType.Destiny)
        {
            DestinyMgr dsMgr = _gm.DestinyMgr;
            DestinyFightConfig destinyFightConfig = DestinyMgr.GetDestinyFightConfig(dsMgr.CharacterId, dsMgr.FightDifficult);
            cost = destinyFightConfig.Cost;
        }

        // If health is short, a tip is shown and _isRestart stays false, so the level keeps
        // running.
        if(_gm.MainPlayer.PlayerInfo.Health < cost)
        {
            int tipsCodeId = 2317;
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(tipsCodeId),null);
        }
        else
        {
            RestartLevelCancelLevel();
        }
    }

    /// <summary>
    /// The flag is set before cancelling so that the finish event which follows finds it. Passing
    /// false cancels without showing settlement.
    /// </summary>
    private void RestartLevelCancelLevel()
    {
        _isRestart = true;
        CancelLevel(false);
    }

    private void OnExitClick()
    {
        // The dialog callback takes a bool, so this resolves to the bool overload of
        // RestartLevelCancelLevel, which is the exit path, not the restart path.
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(3818), RestartLevelCancelLevel);
    }

    /// <summary>
    /// Exit path: cancels with settlement shown (the default true) and leaves _isRestart unset, so
    /// no restart follows.
    /// </summary>
    private void RestartLevelCancelLevel(bool yesOrNo)
    {
        if(yesOrNo)
        {
            CancelLevel();
        }
    }

    /// <summary>
    /// Does nothing when no LevelFinishManager instance exists.
    /// </summary>
    private void CancelLevel(bool isShowSettlement = true)
    {
        LevelFinishManager _levelFinishMgr = Singleton<LevelFinishManager>.Instance;
        if(_levelFinishMgr != null)
        {
            _levelFinishMgr.CancelLevel(isShowSettlement);
        }
    }
    #endregion
}
