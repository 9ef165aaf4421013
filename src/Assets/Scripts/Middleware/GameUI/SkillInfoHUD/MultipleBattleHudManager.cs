/*
 * A scene singleton that opens the HP bar panels, and any skeleton skill-bubble panels that are
 * bound, on LevelStartEvent, and closes them on LevelFinishedEvent. Both handlers do nothing while
 * the object is inactive. At start it also schedules a one-shot call after openDelay seconds. That
 * call shows the opponent-changed panel, but only for Arena or Butterfly battles whose manager
 * reports a state other than None. FindEffect looks up an effect name by skill id from the
 * inspector list.
 */
using UnityEngine;

public class MultipleBattleHudManager : SceneSingleton<MultipleBattleHudManager>
{
    /// <summary>
    /// Searched linearly by id in FindEffect.
    /// </summary>
    public PassiveSkillEffect[] effectList;
    public OpenClosePanel playerHpBarPanel;
    public OpenClosePanel bossHpBarPanel;
    public OpenClosePanel opponentChangedPanel;
    public OpenClosePanel selfSkeletonSkillBubble;
    public OpenClosePanel enemySkeletonSkillBubble;
    /// <summary>
    /// Delay, in seconds, before the opponent-changed check runs.
    /// </summary>
    public float openDelay = 7f;

    protected override void Awake()
    {
        base.Awake();
        if(playerHpBarPanel == null || bossHpBarPanel == null || opponentChangedPanel == null )
        {
            if (Global.DEBUG)
            {
                Debug.LogError("MultipleBattleHudManager component not bind!");
            }
        }

        LevelManager _levelMgr = Singleton<LevelManager>.Instance;
        _levelMgr.LevelFinishedEvent += OnLevelFinished;
        _levelMgr.LevelStartEvent += OnLevelStart;
    }

    protected override void OnDestroy()
    {
        LevelManager _levelMgr = Singleton<LevelManager>.Instance;
        if (_levelMgr != null)
        {
            _levelMgr.LevelFinishedEvent -= OnLevelFinished;
            _levelMgr.LevelStartEvent -= OnLevelStart;
        }

        base.OnDestroy();
    }

    private void OnLevelStart()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        playerHpBarPanel.OpenPanel();
        bossHpBarPanel.OpenPanel();
        // The two skeleton skill-bubble panels are optional and are opened or closed only when
        // bound.
        if(selfSkeletonSkillBubble != null)
        {
            selfSkeletonSkillBubble.OpenPanel();
        }
        // A Unity object's bool conversion is the same null check used on the line above.
        if(enemySkeletonSkillBubble)
        {
            enemySkeletonSkillBubble.OpenPanel();
        }

        Singleton<TimerEventMgr>.Instance.Add(openDelay, OpenOpponentChangedPanel, TimeType.Unscaled);
    }

    /// <summary>
    /// Performs the same opening steps as OnLevelStart.
    /// </summary>
    private void OnLevelPreStart()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        playerHpBarPanel.OpenPanel();
        bossHpBarPanel.OpenPanel();
        if (selfSkeletonSkillBubble != null)
        {
            selfSkeletonSkillBubble.OpenPanel();
        }
        if (enemySkeletonSkillBubble != null)
        {
            enemySkeletonSkillBubble.OpenPanel();
        }

        Singleton<TimerEventMgr>.Instance.Add(openDelay, OpenOpponentChangedPanel, TimeType.Unscaled);
    }

    private void OpenOpponentChangedPanel()
    {
        // Any battle type other than Arena or Butterfly keeps None, so the panel stays closed.
        OpponentChangedState state = OpponentChangedState.None;
        GameManager _gm = Singleton<GameManager>.Instance;
        if (_gm.Battle.CurBattleSystemType == BattleSystemType.Arena)
        {
            state =_gm.ArenaMgr.OpponentChangedState;
        }
        else if(_gm.Battle.CurBattleSystemType == BattleSystemType.Butterfly)
        {
            state = _gm.ButterflyMgr.OpponentChangedState;
        }

        if (state != OpponentChangedState.None)
        {
            // The opponent-changed state is passed as the open parameter.
            opponentChangedPanel.Open(false, state, null);
        }
    }

    private void OnLevelFinished()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        playerHpBarPanel.ClosePanel();
        bossHpBarPanel.ClosePanel();
        opponentChangedPanel.ClosePanel();
        if (selfSkeletonSkillBubble != null)
        {
            selfSkeletonSkillBubble.ClosePanel();
        }
        if (enemySkeletonSkillBubble != null)
        {
            enemySkeletonSkillBubble.ClosePanel();
        }
 
        // Also closes the character support skill and passive skill tips panels through UIManager.
        UIManager _uiMgr = Singleton<UIManager>.Instance;
        _uiMgr.ClosePanel(PanelType.CharacterSupportSkillPanel, false);
        _uiMgr.ClosePanel(PanelType.PassiveSkillTips, false);
    }

    /// <summary>
    /// Returns the effect of the first entry whose id matches, or an empty string when none does.
    /// </summary>
    public string FindEffect(int skillId)
    {
        for (int i = 0; i < effectList.Length; i++)
        {
            PassiveSkillEffect effect = effectList[i];
            if(effect.id == skillId)
            {
                return effect.effect;
            }
        }
        return string.Empty;
    }
}
