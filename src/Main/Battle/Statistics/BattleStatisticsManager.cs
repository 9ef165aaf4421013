/*
 * Creates one ActorStatistics for each actor added to a level, filed under the actor's attack
 * camp. Both lists are discarded when a new level starts loading, and each record is released
 * first so its actor handlers are removed. Lookups scan a list linearly by actor id.
 */
using System.Collections.Generic;

/// <summary>
/// 战斗统计：关卡中每个加入的角色(两个阵营)一份 ActorStatistics，开始加载新关卡时清空。
/// 结算的伤害统计面板按武将 id 取己方(GetPlayerStatistics)和敌方(GetBossStatistics)的统计。
/// </summary>
public class BattleStatisticsManager : Singleton<BattleStatisticsManager>
{
    private List<ActorStatistics> _playerStatisticsList = new List<ActorStatistics>();
    private List<ActorStatistics> _enemyStatisticsList = new List<ActorStatistics>();

    protected override void Awake()
    {
        base.Awake();
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.LevelStartLoadingEvent += OnLevelStartLoading;
        levelMgr.ActorAddEvent += OnActorAdd;
    }

    protected override void OnDestroy()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.LevelStartLoadingEvent -= OnLevelStartLoading;
            levelMgr.ActorAddEvent -= OnActorAdd;
        }
        // Releases every record before the singleton goes away, so no actor keeps calling into
        // dead statistics.
        Clear();
        base.OnDestroy();
    }

    public ActorStatistics GetPlayerStatistics(int charId)
    {
        return Find(_playerStatisticsList, charId);
    }

    public ActorStatistics GetBossStatistics(int charId)
    {
        return Find(_enemyStatisticsList, charId);
    }

    private static ActorStatistics Find(List<ActorStatistics> list, int charId)
    {
        for (int i = 0; i < list.Count; i++)
        {
            // The first match wins; records whose actor is null are skipped.
            if (list[i].Actor != null && list[i].Actor.Id == charId)
            {
                return list[i];
            }
        }
        return null;
    }

    private void OnActorAdd(ActorBasicState actor)
    {
        // Any camp other than Player goes to the enemy list.
        List<ActorStatistics> list = actor.Attack.Camp == Camp.Player ? _playerStatisticsList : _enemyStatisticsList;
        for (int i = 0; i < list.Count; i++)
        {
            // Reference equality stops a second record when the same actor is added again. A
            // different actor with the same id still gets its own record, which Find cannot reach.
            if (list[i].Actor == actor)
            {
                return;
            }
        }
        list.Add(new ActorStatistics(actor));
    }

    private void OnLevelStartLoading(string level)
    {
        Clear();
    }

    private void Clear()
    {
        for (int i = 0; i < _playerStatisticsList.Count; i++)
        {
            _playerStatisticsList[i].Release();
        }
        for (int i = 0; i < _enemyStatisticsList.Count; i++)
        {
            _enemyStatisticsList[i].Release();
        }
        _playerStatisticsList.Clear();
        _enemyStatisticsList.Clear();
    }
}
