/*
 * Init enables at most one of the actor's auto-attack PlayMaker FSMs, the one whose position in
 * AI_FSM_NAMES equals the AI type, and records whether any FSM was found. When none was found,
 * Update runs a fallback each frame: find the nearest living opponent along x, face it, close in
 * to ATTACK_RANGE, then hit it on a cooldown derived from attack speed. Update does nothing until
 * Init has set _actor.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色 AI：按 AI 类型启用对应的自动战斗状态机(AutoAttackBasicFSM 等)，其余的停用。
/// 角色没有绑定这些状态机时(美术资源缺失的占位角色)，按最基本的自动战斗行动：每帧找最近的存活敌人，
/// 不在攻击距离内就向它移动，在距离内就面向它按攻击速度普通攻击(对方的 OnHurt 结算伤害)。
/// 玩家阵营的角色只在打开自动战斗(BattleConfigManager.IsAutoBattleEnabled)时由 AI 操控；场景暂停、角色暂停或时停时不行动。
/// </summary>
public class ActorAIState : MonoBehaviour
{
    private const float RUN_SPEED = 4f; // 每秒移动的距离
    private const float ATTACK_RANGE = 1.5f;

    private static readonly string[] AI_FSM_NAMES = new string[]
    {
        Global.AUTO_ATTACK_BASIC_FSM,
        Global.AUTO_ATTACK_NORMAL_FSM,
        Global.AUTO_ATTACK_ADVANCED_FSM,
    };

    private ActorBasicState _actor;
    private bool _isFsmBound;
    private float _nextAttackTime;

    public void Init(ActorAIType aiType)
    {
        _isFsmBound = false;
        for (int i = 0; i < AI_FSM_NAMES.Length; ++i)
        {
            PlayMakerFSM fsm = ActionUtils.GetGameObjectFsm(gameObject, AI_FSM_NAMES[i]);
            if (fsm != null)
            {
                // Relies on the ActorAIType order matching AI_FSM_NAMES: Basic 0, Normal 1,
                // Advanced 2.
                fsm.enabled = i == (int)aiType;
                // Finding any one of these FSMs switches off the fallback behaviour in Update.
                _isFsmBound = true;
            }
        }
        _actor = GetComponent<ActorBasicState>();
        _nextAttackTime = 0f;
    }

    void Update()
    {
        if (_isFsmBound || _actor == null || !_actor.IsAlive)
        {
            return;
        }
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr.IsScenePaused || levelMgr.IsActorPaused || levelMgr.ActorTimeStop)
        {
            return;
        }
        ActorAttackState attack = _actor.Attack;
        if (attack.Camp == Camp.Player && !Singleton<BattleConfigManager>.Instance.IsAutoBattleEnabled)
        {
            return;
        }
        // A player-camp actor targets the enemy list, and any other camp targets the player list.
        ActorBasicState target = FindNearestEnemy(levelMgr.GetActorList(attack.Camp == Camp.Player ? Camp.Enemy : Camp.Player));
        if (target == null)
        {
            return;
        }

        Vector3 position = transform.position;
        Vector3 targetPosition = target.transform.position;
        // Only the x distance counts; y and z are ignored for range, facing and movement.
        float distance = targetPosition.x - position.x;
        ActorOrienter orienter = _actor.Orienter;
        if (orienter != null)
        {
            orienter.IsFacingRight = distance >= 0f;
        }
        if (Mathf.Abs(distance) > ATTACK_RANGE)
        {
            // The step is clamped so the actor stops exactly at ATTACK_RANGE. Speed 4 × BaseSpeed
            // 1 × dt 0.5 gives 2: at distance 5 it moves 2, and at distance 2 it moves only 0.5.
            float step = Mathf.Min(Mathf.Abs(distance) - ATTACK_RANGE, RUN_SPEED * _actor.BaseSpeed * Time.deltaTime);
            position.x += distance > 0f ? step : -step;
            transform.position = position;
            return;
        }

        // The cooldown is measured in TimeManager.FixedTime, while movement uses Time.deltaTime.
        float now = Singleton<TimeManager>.Instance.FixedTime;
        if (now < _nextAttackTime)
        {
            return;
        }
        // The interval is 1 / AtkSpeed with the speed floored at 0.1. AtkSpeed 2 gives 0.5 s, and
        // 0 or less gives 10 s.
        _nextAttackTime = now + 1f / Mathf.Max(attack.AtkSpeed, 0.1f);
        target.Attack.OnHurt(attack, true, attack.AttackBlock, position, targetPosition);
    }

    private ActorBasicState FindNearestEnemy(List<ActorBasicState> enemyList)
    {
        ActorBasicState nearest = null;
        float minDistance = float.MaxValue;
        for (int i = 0; i < enemyList.Count; i++)
        {
            ActorBasicState enemy = enemyList[i];
            if (enemy == null || !enemy.IsAlive)
            {
                continue;
            }
            // Ties keep the earlier entry, because only a strictly smaller distance replaces the
            // current nearest.
            float distance = Mathf.Abs(enemy.transform.position.x - transform.position.x);
            if (distance < minDistance)
            {
                minDistance = distance;
                nearest = enemy;
            }
        }
        return nearest;
    }
}
