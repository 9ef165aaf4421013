/*
 * Runs inspector-configured callback lists on world boss level events: level start, level
 * finishing, boss appearance and death, and the approach of the fight. Awake subscribes to the
 * level manager and the world boss manager, and OnDestroy removes the same handlers. onFightStart
 * runs at most once per object, either at level start when little time is left or when the manager
 * raises its about-to-start event.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 世界boss场景事件触发
/// </summary>
public class WorldBossSceneEventTrigger : MonoBehaviour
{
    /// <summary>
    /// 试探战斗开始最后时间限制
    /// </summary>
    private const float ABOUT_TO_START_LIMIT = 3.0f;

    /// <summary>
    /// 场景事件触发id
    /// </summary>
    public List<EventDelegate> onLevelStart;
    public List<EventDelegate> onLevelEnd;
    public List<EventDelegate> onBossAppear;
    public List<EventDelegate> onBossDead;
    public List<EventDelegate> onFightStart;

    /// <summary>
    /// Becomes true once onFightStart has run, whichever of OnLevelStart or OnFightAboutToStart
    /// runs it first.
    /// </summary>
    private bool _receiveAboutToStartEvent;

    private void Awake()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.LevelStartEvent += OnLevelStart;
        levelMgr.LevelFinishingEvent += OnLevelFinished;
        // Boss handlers are attached only when their lists have entries; OnDestroy repeats the
        // same checks to detach them.
        if(onBossAppear.Count != 0)
        {
            levelMgr.BossAppearEvent += OnBossAppear;
        }
        if(onBossDead.Count != 0)
        {
            // Boss death also arrives on BossAppearEvent, with isAppear false, which OnBossDead
            // filters for.
            levelMgr.BossAppearEvent += OnBossDead;
        }

        WorldBossMgr worldBossMgr = Singleton<GameManager>.Instance.WorlBossMgr;
        worldBossMgr.FightAboutToStartEvent += OnFightAboutToStart;

        _receiveAboutToStartEvent = false;
    }

    private void OnDestroy()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if(levelMgr != null)
        {
            levelMgr.LevelStartEvent -= OnLevelStart;
            levelMgr.LevelFinishingEvent -= OnLevelFinished;
            if(onBossAppear.Count != 0)
            {
                levelMgr.BossAppearEvent -= OnBossAppear;
            }
            if(onBossDead.Count != 0)
            {
                levelMgr.BossAppearEvent -= OnBossDead;
            }
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if(gameMgr != null)
        {
            gameMgr.WorlBossMgr.FightAboutToStartEvent -= OnFightAboutToStart;
        }
    }

    private void OnLevelStart()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        WorldBossMgr worldBossMgr = Singleton<GameManager>.Instance.WorlBossMgr;
        if (worldBossMgr.IsBattleConfirmed)
        {
            //战斗已经确认了，不触发剧情
            return;
        }
        EventDelegate.Execute(this.onLevelStart);

        //试探战斗已经进入了马上战斗的状态
        if (worldBossMgr.OpenLeftTime < ABOUT_TO_START_LIMIT)
        {
            // For example, an OpenLeftTime of 2.5 is below the 3-second limit, so the fight
            // callbacks run now instead of waiting for the about-to-start event.
            EventDelegate.Execute(this.onFightStart);
            _receiveAboutToStartEvent = true;
        }
    }

    /// <summary>
    /// Detaches itself on its first call, so the event reaches this handler only once; the later
    /// removal in OnDestroy then has no effect.
    /// </summary>
    private void OnFightAboutToStart()
    {
        //减除监听
        Singleton<GameManager>.Instance.WorlBossMgr.FightAboutToStartEvent -= OnFightAboutToStart;
        //并没有收到过战斗开始事件
        if(!_receiveAboutToStartEvent)
        {
            EventDelegate.Execute(this.onFightStart);
            _receiveAboutToStartEvent = true;
        }
    }

    private void OnLevelFinished(bool _isWin)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        EventDelegate.Execute(this.onLevelEnd);
    }

    private void OnBossAppear(ActorBasicState actor, bool isAppear)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (!isAppear)
        {
            return;
        }

        EventDelegate.Execute(this.onBossAppear);
    }

    private void OnBossDead(ActorBasicState actor, bool isAppear)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (isAppear)
        {
            return;
        }

        EventDelegate.Execute(this.onBossDead);
    }
}
