/*
 * Runs the level lifecycle as two gated phases and holds the battle state of the current level.
 * StartLevel picks the UI group and asks LevelLoader to load. When loading starts, all battle
 * state is reset. When loading finishes, the level starts as soon as every LevelStartPause has
 * been matched by a LevelStartResume. FinishLevel gates LevelFinishedEvent the same way with its
 * own pause counter. In between, actors register by camp through AddActor and RemoveActor, and
 * their dying and removal drive the player, boss and skeleton events.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 关卡流程：StartLevel 开始加载关卡(LevelStartLoadingEvent)，LevelLoader 加载完成后发出 LevelLoadedEvent，
/// 加载后的预加载可以暂停关卡开始(LevelStartPause/LevelStartResume)，全部恢复后发出 LevelStartEvent。
/// 关卡结束：FinishLevel 发出 LevelFinishingEvent，结束前的预加载可以暂停(LevelFinishPause/LevelFinishResume)，全部恢复后发出 LevelFinishedEvent。
/// 战斗：按阵营记录关卡中的角色(ActorInitializer 初始化后 AddActor，停用时 RemoveActor)，报告玩家角色出生/濒死、boss 与灵骸的出现/消失；
/// 场景暂停(停止游戏时间)、角色暂停、时停、战斗是否开始(开始时启用角色的被动技能)、灵络只触发一次的标记，以及两个阵营的渲染排序。
/// 开始加载新关卡时这些都清空。
/// </summary>
public class LevelManager : Singleton<LevelManager>
{
    public string mainLevel = "Main";
    public string loginLevel = "Login";

    public event Callback<string> LevelStartLoadingEvent;
    public event Callback LevelLoadedEvent;
    public event Callback LevelStartEvent;
    public event Callback<bool> LevelFinishingEvent; // 是否胜利
    public event Callback LevelFinishedEvent;

    public event Callback<bool, bool> ScenePauseEvent; // 是否暂停，是否打开暂停面板
    public event Callback<bool> ActorPauseEvent;
    public event System.Func<bool, bool> ApplicationPauseEvent; // 战斗中切到后台(true)/回来(false)，返回是否暂停了场景

    public event Callback<ActorBasicState> ActorAddEvent; // 角色加入关卡(两个阵营)
    public event Callback<ActorBasicState> PlayerSpawnEvent;
    public event Callback<ActorBasicState> PlayerDyingEvent;
    public event Callback<ActorBasicState, bool> BossAppearEvent; // 出现(true)，濒死或离开(false)
    public event Callback<ActorBasicState, bool> SkeletonAppearEvent; // 出现(true)，濒死或离开(false)

    private string _curLevel = string.Empty;
    private LevelContext _levelContext = new LevelContext();
    private bool _isLevelLoaded = false;
    private bool _isLevelStarted = false;
    /// <summary>
    /// Number of outstanding LevelStartPause calls; the start waits while it is above 0.
    /// </summary>
    private int _levelStartPauseCount = 0;

    private bool _isLevelFinishing = false;
    private bool _isLevelFinished = false;
    private int _levelFinishPauseCount = 0;

    private bool _isScenePaused = false;
    private bool _isActorPaused = false;
    private bool _isActorTimeStop = false;
    private bool _isBattleStart = false;

    private bool _isLingluoUsed = false;
    private bool _isLingluoPlayerTwoUsed = false;
    private bool _isLingluoEnyTwoUsed = false;
    private bool _isLingluoPlayerEffect = false;
    private bool _isLingluoEnyEffect = false;

    private List<ActorBasicState> _playerActorList = new List<ActorBasicState>();
    private List<ActorBasicState> _enemyActorList = new List<ActorBasicState>();
    /// <summary>
    /// Bosses that have already reported disappearing, so that dying and a later removal report it
    /// only once; AddActor takes a boss out again so a reappearance can report again.
    /// </summary>
    private List<ActorBasicState> _disappearedBossList = new List<ActorBasicState>();
    private ActorBasicState _mainPlayer;
    private ActorController _playerController;
    /// <summary>
    /// Index 0 is the player camp and 1 every other camp; both restart at 0 on each load.
    /// </summary>
    private int[] _sortingOrders = new int[2]; // 按阵营

    public string CurLevel
    {
        get { return _curLevel; }
    }

    public string MainLevel
    {
        get { return mainLevel; }
    }

    public bool IsMainLevel
    {
        get { return _curLevel == mainLevel; }
    }

    public bool IsLoginLevel
    {
        get { return _curLevel == loginLevel; }
    }

    public bool IsBattleLevel
    {
        // _curLevel is empty before the first StartLevel, so nothing counts as a battle level
        // then; any name other than the main and login levels does.
        get { return !string.IsNullOrEmpty(_curLevel) && !IsMainLevel && !IsLoginLevel; }
    }

    public LevelContext LevelContext
    {
        get { return _levelContext; }
        // Null is replaced with a new context, so the getter never returns null.
        set { _levelContext = value ?? new LevelContext(); }
    }

    protected override void Awake()
    {
        base.Awake();
        LevelLoader levelLoader = Singleton<LevelLoader>.Instance;
        levelLoader.LevelStartLoadEvent += OnLevelStartLoad;
        levelLoader.LevelLoadedEvent += OnLevelLoaded;
    }

    protected override void OnDestroy()
    {
        LevelLoader levelLoader = Singleton<LevelLoader>.Instance;
        if (levelLoader != null)
        {
            levelLoader.LevelStartLoadEvent -= OnLevelStartLoad;
            levelLoader.LevelLoadedEvent -= OnLevelLoaded;
        }
        base.OnDestroy();
    }

    /// <summary>加载并开始关卡</summary>
    public void StartLevel(string level)
    {
        // Reloading the same level keeps its context; only a different level gets a fresh one.
        if (_curLevel != level)
        {
            _levelContext = new LevelContext();
        }
        _curLevel = level;
        // 界面按关卡换 UI 组：登录、主场景、战斗(一护试炼的关卡有它自己的)
        UIManager uiMgr = FindObjectOfType<UIManager>();
        if (uiMgr != null)
        {
            // Login and main levels map to their own groups, the trial level to IchigoTrial, and
            // every other level to Battle.
            uiMgr.CurUiGroupType = IsLoginLevel ? UIGroupType.Login : (IsMainLevel ? UIGroupType.MainWorld : (level == TrialMgr.TRIAL_LEVEL ? UIGroupType.IchigoTrial : UIGroupType.Battle));
        }

        if (LevelStartLoadingEvent != null)
        {
            LevelStartLoadingEvent(level);
        }
        Singleton<LevelLoader>.Instance.LoadLevel(level, true, true);
    }

    public void LevelStartPause()
    {
        _levelStartPauseCount += 1;
    }

    public void LevelStartResume()
    {
        // Clamped so that an extra resume cannot push the count below 0 and cancel out a later
        // pause.
        if (_levelStartPauseCount > 0)
        {
            _levelStartPauseCount -= 1;
        }
        // Resumes made before loading has finished, or while other pauses remain, return inside
        // TryStartLevel; the last resume after loading starts the level.
        TryStartLevel();
    }

    // 开始加载(包括重新加载当前关卡)
    private void OnLevelStartLoad()
    {
        _isLevelLoaded = false;
        _isLevelStarted = false;
        // Pauses left from a previous load are dropped, so every load starts with no pause.
        _levelStartPauseCount = 0;
        ResetBattle();
    }

    private void OnLevelLoaded()
    {
        _isLevelLoaded = true;
        // LevelLoadedEvent fires before TryStartLevel, so its handlers can call LevelStartPause in
        // time; with no pause the level starts right after it.
        if (LevelLoadedEvent != null)
        {
            LevelLoadedEvent();
        }
        TryStartLevel();
    }

    private void TryStartLevel()
    {
        // Starts once per load: it must be loaded, not yet started and have no pause outstanding.
        if (!_isLevelLoaded || _isLevelStarted || _levelStartPauseCount > 0)
        {
            return;
        }
        _isLevelStarted = true;
        if (Global.LOG)
        {
            Debug.Log(string.Format("Level {0} start.", _curLevel));
        }
        if (LevelStartEvent != null)
        {
            LevelStartEvent();
        }
    }

    #region Finish 关卡结束
    /// <summary>结束当前关卡(战斗胜负已定)</summary>
    public void FinishLevel(bool isSuccess)
    {
        // Ignored before the level has started and on repeated calls, so only the first call's
        // isSuccess reaches LevelFinishingEvent.
        if (!_isLevelStarted || _isLevelFinishing)
        {
            return;
        }
        _isLevelFinishing = true;
        // The counter is zeroed before the event so that LevelFinishPause calls made by its
        // handlers are counted; with none, the level finishes at once.
        _levelFinishPauseCount = 0;
        if (LevelFinishingEvent != null)
        {
            LevelFinishingEvent(isSuccess);
        }
        TryFinishLevel();
    }

    public void LevelFinishPause()
    {
        _levelFinishPauseCount += 1;
    }

    public void LevelFinishResume()
    {
        if (_levelFinishPauseCount > 0)
        {
            _levelFinishPauseCount -= 1;
        }
        TryFinishLevel();
    }

    private void TryFinishLevel()
    {
        // Finishes once per load: finishing must have begun, the level must not be finished yet
        // and no pause may be outstanding.
        if (!_isLevelFinishing || _isLevelFinished || _levelFinishPauseCount > 0)
        {
            return;
        }
        _isLevelFinished = true;
        if (Global.LOG)
        {
            Debug.Log(string.Format("Level {0} finished.", _curLevel));
        }
        if (LevelFinishedEvent != null)
        {
            LevelFinishedEvent();
        }
    }
    #endregion

    #region Pause 暂停
    public bool IsScenePaused
    {
        get { return _isScenePaused; }
    }

    public bool IsActorPaused
    {
        get { return _isActorPaused; }
    }

    /// <summary>暂停/恢复场景：停止游戏时间(isKeepTimeScale 时不停)，isOpenPanel 时打开暂停面板</summary>
    public void ScenePause(bool isPause, bool isOpenPanel, bool isKeepTimeScale = false)
    {
        _isScenePaused = isPause;
        // Time stops only for a pause without isKeepTimeScale; resuming, or pausing with
        // isKeepTimeScale, sets the time scale to 1.
        Time.timeScale = isPause && !isKeepTimeScale ? 0f : 1f;
        if (ScenePauseEvent != null)
        {
            ScenePauseEvent(isPause, isOpenPanel);
        }
    }

    /// <summary>只暂停/恢复角色：角色的动画停止</summary>
    public void ActorPause(bool isPause)
    {
        _isActorPaused = isPause;
        // Only actors already in the lists are affected here; AddActor disables the animator of
        // actors added while paused.
        SetActorAnimatorPaused(_playerActorList, isPause);
        SetActorAnimatorPaused(_enemyActorList, isPause);
        if (ActorPauseEvent != null)
        {
            ActorPauseEvent(isPause);
        }
    }

    private static void SetActorAnimatorPaused(List<ActorBasicState> actorList, bool isPause)
    {
        for (int i = 0; i < actorList.Count; i++)
        {
            Animator animator = actorList[i].Animator;
            if (animator != null)
            {
                animator.enabled = !isPause;
            }
        }
    }

    /// <summary>有角色发动时停时，其它角色的时间停止</summary>
    public bool ActorTimeStop
    {
        get { return _isActorTimeStop; }
        set { _isActorTimeStop = value; }
    }

    void OnApplicationPause(bool isPause)
    {
        // Forwarded only in a started battle level that is not finishing; the handler's return
        // value is not used here.
        if (!IsBattleLevel || !_isLevelStarted || _isLevelFinishing)
        {
            return;
        }
        if (ApplicationPauseEvent != null)
        {
            ApplicationPauseEvent(isPause);
        }
    }
    #endregion

    #region Battle 战斗
    /// <summary>战斗是否已开始；开始时启用已在场角色的被动技能</summary>
    public bool IsBattleStart
    {
        get { return _isBattleStart; }
        set
        {
            // Only a change does anything; skills are enabled on the change to true, and setting
            // false leaves enabled skills as they are.
            if (_isBattleStart == value)
            {
                return;
            }
            _isBattleStart = value;
            if (_isBattleStart)
            {
                EnableActorSkills(_playerActorList);
                EnableActorSkills(_enemyActorList);
            }
        }
    }

    private static void EnableActorSkills(List<ActorBasicState> actorList)
    {
        for (int i = 0; i < actorList.Count; i++)
        {
            ActorBasicState actor = actorList[i];
            // Dead actors still in the list are skipped.
            if (actor.IsAlive)
            {
                actor.Attack.EnableSkill();
            }
        }
    }

    // 灵络：只能触发一次的灵络触发后，同阵营其它角色的同一灵络不再生效
    public bool IsLingluoUsed
    {
        get { return _isLingluoUsed; }
        set { _isLingluoUsed = value; }
    }

    public bool IsLingluoPlayerTwoUsed
    {
        get { return _isLingluoPlayerTwoUsed; }
        set { _isLingluoPlayerTwoUsed = value; }
    }

    public bool IsLingluoEnyTwoUsed
    {
        get { return _isLingluoEnyTwoUsed; }
        set { _isLingluoEnyTwoUsed = value; }
    }

    public bool IsLingluoPlayerEffect
    {
        get { return _isLingluoPlayerEffect; }
        set { _isLingluoPlayerEffect = value; }
    }

    public bool IsLingluoEnyEffect
    {
        get { return _isLingluoEnyEffect; }
        set { _isLingluoEnyEffect = value; }
    }

    /// <summary>当前操控的玩家角色(最近出生的玩家阵营实体角色)</summary>
    public ActorBasicState MainPlayer
    {
        get { return _mainPlayer; }
    }

    public ActorController PlayerController
    {
        get { return _playerController; }
        set { _playerController = value; }
    }

    /// <summary>阵营在场的角色(包括已死亡还未移除的)</summary>
    public List<ActorBasicState> GetActorList(Camp camp)
    {
        // Returns the stored list itself, not a copy; any camp but Player maps to the enemy list.
        return camp == Camp.Player ? _playerActorList : _enemyActorList;
    }

    /// <summary>阵营存活的实体角色数(不含灵骸)</summary>
    public int GetLiveActorCount(Camp camp)
    {
        return GetLiveActorCount(camp, false);
    }

    /// <summary>阵营存活的角色数，包括灵骸</summary>
    public int GetLiveAcotrCountEx(Camp camp)
    {
        return GetLiveActorCount(camp, true);
    }

    private int GetLiveActorCount(Camp camp, bool isIncludeSkeleton)
    {
        List<ActorBasicState> actorList = GetActorList(camp);
        int count = 0;
        for (int i = 0; i < actorList.Count; i++)
        {
            ActorBasicState actor = actorList[i];
            // Skeleton-form actors are counted only when isIncludeSkeleton is true.
            if (actor.IsAlive && (isIncludeSkeleton || actor.FormType != FormType.Skeleton))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>阵营存活角色中剩余生命比例最低的，没有时为 null</summary>
    public ActorBasicState FindFrailestActor(Camp camp)
    {
        List<ActorBasicState> actorList = GetActorList(camp);
        ActorBasicState frailestActor = null;
        float minHealthRatio = float.MaxValue;
        for (int i = 0; i < actorList.Count; i++)
        {
            ActorBasicState actor = actorList[i];
            float maxHealth = actor.MaxHealth;
            // A max health of 0 or less is skipped so the ratio is never divided by it.
            if (!actor.IsAlive || maxHealth <= 0f)
            {
                continue;
            }
            float healthRatio = actor.Health / maxHealth;
            // The strict less-than keeps the earlier actor on a tie; e.g. 50/100 = 0.5 wins over
            // 30/40 = 0.75.
            if (healthRatio < minHealthRatio)
            {
                minHealthRatio = healthRatio;
                frailestActor = actor;
            }
        }
        return frailestActor;
    }

    public void AddActor(ActorBasicState actor)
    {
        List<ActorBasicState> actorList = GetActorList(actor.Attack.Camp);
        // An actor already in its camp list is ignored, so its dying handler is never subscribed
        // twice.
        if (actorList.Contains(actor))
        {
            return;
        }
        actorList.Add(actor);
        // The dying handler is removed again in RemoveActor and ClearActorList.
        actor.OnDyingEvent += OnActorDying;
        if (ActorAddEvent != null)
        {
            ActorAddEvent(actor);
        }
        if (_isActorPaused && actor.Animator != null)
        {
            actor.Animator.enabled = false;
        }

        // Every non-ghost player-camp actor raises PlayerSpawnEvent, but only an Entity form
        // becomes the main player, and the most recently added one wins.
        if (actor.Attack.Camp == Camp.Player && actor.MiscType != ActorMiscType.Ghost)
        {
            if (actor.FormType == FormType.Entity)
            {
                _mainPlayer = actor;
                _playerController = actor.Controller;
            }
            if (PlayerSpawnEvent != null)
            {
                PlayerSpawnEvent(actor);
            }
        }
        if (IsBoss(actor))
        {
            // Clearing the disappeared mark lets this boss report disappearing again later.
            _disappearedBossList.Remove(actor);
            if (BossAppearEvent != null)
            {
                BossAppearEvent(actor, true);
            }
        }
        if (actor.FormType == FormType.Skeleton && SkeletonAppearEvent != null)
        {
            SkeletonAppearEvent(actor, true);
        }
    }

    public void RemoveActor(ActorBasicState actor)
    {
        // The enemy list is tried only if the actor was not in the player list; an actor in
        // neither list is left untouched.
        if (!_playerActorList.Remove(actor) && !_enemyActorList.Remove(actor))
        {
            return;
        }
        actor.OnDyingEvent -= OnActorDying;
        if (_mainPlayer == actor)
        {
            // Only the main player reference is cleared; PlayerController keeps its value.
            _mainPlayer = null;
        }
        OnActorDisappear(actor);
    }

    private void OnActorDying(ActorBasicState actor)
    {
        // Non-ghost player-camp actors raise PlayerDyingEvent; dying then counts as disappearing
        // for the boss and skeleton events.
        if (actor.Attack.Camp == Camp.Player && actor.MiscType != ActorMiscType.Ghost && PlayerDyingEvent != null)
        {
            PlayerDyingEvent(actor);
        }
        OnActorDisappear(actor);
    }

    // boss 和灵骸濒死或离开时报告一次消失
    private void OnActorDisappear(ActorBasicState actor)
    {
        if (IsBoss(actor) && !_disappearedBossList.Contains(actor))
        {
            _disappearedBossList.Add(actor);
            if (BossAppearEvent != null)
            {
                BossAppearEvent(actor, false);
            }
        }
        // Skeletons have no once-only list, so an actor reported on dying is reported again on
        // removal.
        if (actor.FormType == FormType.Skeleton && SkeletonAppearEvent != null)
        {
            SkeletonAppearEvent(actor, false);
        }
    }

    private static bool IsBoss(ActorBasicState actor)
    {
        ActorMiscType miscType = actor.MiscType;
        return miscType == ActorMiscType.Boss || miscType == ActorMiscType.BossDisableHpBar || miscType == ActorMiscType.FinalBoss;
    }

    public static string GetSortingLayerByCamp(Camp camp)
    {
        return camp == Camp.Player ? "Player" : "Enemy";
    }

    /// <summary>阵营的渲染排序前进 step，返回前进后的排序，后出现的角色显示在前面</summary>
    public int AdvanceSortingOrder(Camp camp, int step = 1)
    {
        int index = camp == Camp.Player ? 0 : 1;
        // E.g. after a load, two player-camp calls with step 1 return 1 then 2, independent of the
        // enemy counter.
        _sortingOrders[index] += step;
        return _sortingOrders[index];
    }

    private void ResetBattle()
    {
        ClearActorList(_playerActorList);
        ClearActorList(_enemyActorList);
        _disappearedBossList.Clear();
        _mainPlayer = null;
        _playerController = null;
        _sortingOrders[0] = 0;
        _sortingOrders[1] = 0;

        _isLevelFinishing = false;
        _isLevelFinished = false;
        _levelFinishPauseCount = 0;
        // The time scale is restored only when the scene was paused through ScenePause.
        if (_isScenePaused)
        {
            _isScenePaused = false;
            Time.timeScale = 1f;
        }
        _isActorPaused = false;
        _isActorTimeStop = false;
        _isBattleStart = false;

        // The lingluo flags are plain flags; they begin false again for every newly loaded level.
        _isLingluoUsed = false;
        _isLingluoPlayerTwoUsed = false;
        _isLingluoEnyTwoUsed = false;
        _isLingluoPlayerEffect = false;
        _isLingluoEnyEffect = false;
    }

    private void ClearActorList(List<ActorBasicState> actorList)
    {
        for (int i = 0; i < actorList.Count; i++)
        {
            // Dying handlers are removed before clearing so that actors from the previous level no
            // longer call back into this manager.
            if (actorList[i] != null)
            {
                actorList[i].OnDyingEvent -= OnActorDying;
            }
        }
        actorList.Clear();
    }
    #endregion
}
