/*
 * Watches a group of child Spawner components and reports once when the whole group has been
 * beaten. Awake subscribes to each spawner's spawn event and registers the group with
 * SpawnManager. Every spawned actor is then watched for its death, and each death rechecks all
 * spawners. Once every spawner reports IsSpawned and none of their actors is alive, _isCleared
 * stays true and SpawnerGroupClearedEvent fires with groupId.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 一组敌人出生点(子节点上的 Spawner)：在 SpawnManager 登记；组内出生点都已生成、生成的敌人都倒下时，
/// 发出一次 SpawnerGroupClearedEvent(组 id)。
/// </summary>
public class SpawnerGroup : MonoBehaviour
{
    public int groupId;

    private List<Spawner> _spawnerList = new List<Spawner>();
    private bool _isCleared;

    public event Callback<int> SpawnerGroupClearedEvent;

    public bool IsCleared
    {
        get { return _isCleared; }
    }

    void Awake()
    {
        // Passing true also collects spawners on inactive children, so they too must spawn and be
        // beaten before the group clears.
        _spawnerList.AddRange(GetComponentsInChildren<Spawner>(true));
        for (int i = 0; i < _spawnerList.Count; i++)
        {
            _spawnerList[i].OnActorSpawnedEvent += OnActorSpawned;
        }
        Singleton<SpawnManager>.Instance.RegistSpawnerGroup(this);
    }

    void OnDestroy()
    {
        for (int i = 0; i < _spawnerList.Count; i++)
        {
            if (_spawnerList[i] != null)
            {
                _spawnerList[i].OnActorSpawnedEvent -= OnActorSpawned;
            }
        }
        SpawnManager spawnMgr = Singleton<SpawnManager>.Instance;
        if (spawnMgr != null)
        {
            spawnMgr.UnregistSpawnerGroup(this);
        }
    }

    private void OnActorSpawned(ActorBasicState actor)
    {
        actor.OnDyingEvent += OnActorDying;
    }

    private void OnActorDying(ActorBasicState actor)
    {
        // Unsubscribing first means this group handles each actor's death at most once.
        actor.OnDyingEvent -= OnActorDying;
        if (_isCleared)
        {
            return;
        }
        for (int i = 0; i < _spawnerList.Count; i++)
        {
            Spawner spawner = _spawnerList[i];
            // Any spawner that has not spawned yet blocks the clear. For example, with two
            // spawners, if every actor of the first is dead and the second has not spawned, no
            // event fires.
            if (!spawner.IsSpawned)
            {
                return;
            }
            List<ActorBasicState> actorList = spawner.ActorList;
            for (int j = 0; j < actorList.Count; j++)
            {
                if (actorList[j].IsAlive)
                {
                    return;
                }
            }
        }
        // The flag is set before the event is raised, so later deaths return early and the event
        // fires only once.
        _isCleared = true;
        if (SpawnerGroupClearedEvent != null)
        {
            SpawnerGroupClearedEvent(groupId);
        }
    }
}
