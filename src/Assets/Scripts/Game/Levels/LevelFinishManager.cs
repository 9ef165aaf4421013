/*
 * State is per level. SetFinishCondition resets the cleared-group count and the settlement flag
 * and rebinds the spawn and boss events, while Update polls the time limit every frame. Each win
 * or loss path ends in BattleMgr.FinishBattle.
 */
using UnityEngine;

/// <summary>
/// 关卡结束：场景中的 LevelFinishConditions 登记本关的胜负条件(SetFinishCondition)；
/// 玩家中途退出关卡(CancelLevel)算战斗失败，isShowSettlement 决定结算面板是否显示(IsShowSettlement)。
/// 按登记的条件判定胜负：消灭的敌人组(SpawnManager 的 SpawnerGroupClearedEvent)达到 requiredEnemyGroup 时胜利，
/// 最终 Boss 倒下时胜利；战斗时间超过 timeOutLimit 秒时失败(主出击人物倒下的失败由 BattleMgr 判定)。
/// </summary>
public class LevelFinishManager : Singleton<LevelFinishManager>
{
    /// <summary>关卡限时(秒)</summary>
    public float timeOutLimit = 180f;

    /// <summary>
    /// When this is null, Update skips the timeout and both handlers ignore wins.
    /// </summary>
    private LevelFinishConditions _finishCondition;
    private bool _isShowSettlement = true;
    private int _clearedGroupCount;

    public bool IsShowSettlement
    {
        get { return _isShowSettlement; }
    }

    public void SetFinishCondition(LevelFinishConditions finishCondition)
    {
        _finishCondition = finishCondition;
        _isShowSettlement = true;
        _clearedGroupCount = 0;
        SpawnManager spawnMgr = Singleton<SpawnManager>.Instance;
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        // If either singleton is missing, the condition is still stored but no events are bound.
        if (spawnMgr == null || levelMgr == null)
        {
            return;
        }
        // Removing first keeps a repeated call from subscribing twice; with a null condition the
        // handlers stay off.
        spawnMgr.SpawnerGroupClearedEvent -= OnSpawnerGroupCleared;
        levelMgr.BossAppearEvent -= OnBossAppear;
        if (finishCondition != null)
        {
            spawnMgr.SpawnerGroupClearedEvent += OnSpawnerGroupCleared;
            levelMgr.BossAppearEvent += OnBossAppear;
        }
    }

    public void CancelLevel(bool isShowSettlement)
    {
        // Stored before FinishBattle runs, so IsShowSettlement already holds the new value during
        // that call.
        _isShowSettlement = isShowSettlement;
        Singleton<GameManager>.Instance.Battle.FinishBattle(false);
    }

    void Update()
    {
        if (_finishCondition == null || !_finishCondition.IsIncludeLevelWinCondition(LevelFinishType.TimeOut))
        {
            return;
        }
        BattleMgr battleMgr = Singleton<GameManager>.Instance.Battle;
        // FightPassTime is compared with the limit in seconds; with 180, the first frame past 180
        // ends the battle as a loss.
        if (battleMgr.FightPassTime > timeOutLimit)
        {
            battleMgr.FinishBattle(false);
        }
    }

    private void OnSpawnerGroupCleared(int groupId)
    {
        // Counts every cleared group, even when ClearEnemyGroup is not a win condition; with
        // requiredEnemyGroup 3, the third clear wins.
        _clearedGroupCount++;
        if (_finishCondition != null && _finishCondition.IsIncludeLevelWinCondition(LevelFinishType.ClearEnemyGroup)
            && _clearedGroupCount >= _finishCondition.requiredEnemyGroup)
        {
            Singleton<GameManager>.Instance.Battle.FinishBattle(true);
        }
    }

    private void OnBossAppear(ActorBasicState actor, bool isAppear)
    {
        // Wins only when a dead final boss disappears, never when one appears.
        if (!isAppear && !actor.IsAlive && actor.MiscType == ActorMiscType.FinalBoss && _finishCondition != null
            && _finishCondition.IsIncludeLevelWinCondition(LevelFinishType.KillFinalBoss))
        {
            Singleton<GameManager>.Instance.Battle.FinishBattle(true);
        }
    }
}
