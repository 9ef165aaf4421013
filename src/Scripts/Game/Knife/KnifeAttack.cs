/*
 * Attaches a follower weapon to an actor. SetActor binds it to the owner, scales the owner's
 * attack and crit by the knife manager's percentage, picks the layer to hit and, through OnEnable,
 * loads cooldown, trigger chance and buffs from the knife's configs. Each hit the owner lands may
 * switch the follower into one of two attack states, while the public fire methods, AddBuffOnly
 * and Attack are the entry points for other code. All buff and missile paths share one internal
 * cooldown, and Attack sweeps a thin box across the collider to damage actors on the enemy layer.
 * The owner's death or disabling this component drops the actor references, after which fire calls
 * return early.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(ActorFollow), typeof(BoxCollider2D))]
public class KnifeAttack : MonoBehaviour
{ 
    /// <summary>
    /// One buff id with whether it goes to the owner or to the owner's current sufferer.
    /// </summary>
    private struct BuffInfo
    {
        public int buffId;
        public BuffTarget target;
        public BuffInfo(int id,BuffTarget target)
        {
            buffId = id;
            this.target = target;
        }
    }

    private enum BuffTarget
    {
        OWEN,
        TARGET
    }

    /// <summary>
    /// Threshold compared with RandomUtil.RandomInt() in OnHit; set from the knife config and
    /// zeroed on disable.
    /// </summary>
    private int frequency ;
    
    private ActorBasicState _actor;
    private ActorOrienter _owenOrienter;
    private Transform _missleNode;
    private ActorFollowType type;

    private ActorFollow follow;

    private AttackAttributes attackAttributes;
    //内置CD
    private float innerCD = 3.0f;
    /// <summary>
    /// Fixed time of the last call that passed the cooldown; innerCD is the cooldown in seconds, 3
    /// until a config replaces it.
    /// </summary>
    private float lastTriggerTime = 0.0f;

    private List<BuffInfo> buffInfoList = new List<BuffInfo>();
    
    #region 打击框参数
    /// <summary>
    /// Box-cast geometry rebuilt by SetColliderPoint before each sweep.
    /// </summary>
    Vector3 leftTopPint;
    Vector3 leftBottomPoint;
    Vector3 rightTopPoint;
    Vector3 orignPoint;
    Vector3 dir;
    Vector2 size;
    /// <summary>
    /// Holds at most 10 hits per sweep; BoxCastNonAlloc drops any hits beyond that.
    /// </summary>
    RaycastHit2D[] results;
    BoxCollider2D _collider;
    float boxAngle;
    /// <summary>
    /// Holds a bit mask from SetLayer, not a layer index.
    /// </summary>
    int enemyColliderLayer;
    int castLayer;
    #endregion

    private void Awake()
    {
        follow = GetComponent<ActorFollow>();
        _collider = GetComponent<BoxCollider2D>();
        if (_collider == null && Global.DEBUG)
        {
            Debug.LogWarning(string.Format("{0} has null cooider2D",gameObject.name));
        }
        results = new RaycastHit2D[10];
    }

    private void OnDestroy()
    {
        innerCD = .0f;
        frequency = 0;
        buffInfoList.Clear();
        _actor = null;
        _owenOrienter = null;
        _missleNode = null;
        follow = null;
    }
    void OnEnable()
    {
        // Config loads only for the KNIFE follow type; SetActor sets the type and then calls this
        // directly so the config is loaded on binding.
        if (type != ActorFollowType.KNIFE)
        {
            return;
        }
        int originKnifeId = follow.KnifeId;
        if (originKnifeId != 0)
        {
            // The knife id packs two ids: 30012 gives skin 3 and config 12 * 100 = 1200.
            int knifeSkinId = originKnifeId/10000;
            int knifeConfigId = (originKnifeId%10000)*100;
            KnifeSkinConfig knifeSkinConfig = KnifeMgr.GetKnifeSkinConfig(knifeSkinId);
            SetBuffInfo(knifeSkinConfig);

            KnifeConfig knifeConfig = KnifeMgr.GetknifeConfig(knifeConfigId);
            // The config stores the cooldown in ten-thousandths of a second: 30000 becomes 3
            // seconds.
            innerCD = knifeConfig.InnerCD * .0001f;
            frequency = knifeConfig.Frequency;
            // Resetting to zero lets the first fire pass once FixedTime reaches innerCD.
            lastTriggerTime = .0f;
        }
    }
    private void OnDisable()
    {
        // Clearing the actor here means fire and buff calls return early until SetActor binds an
        // actor again, even after re-enabling.
        innerCD = 0;
        frequency = 0;
        buffInfoList.Clear();
        _actor = null;
        _owenOrienter = null;
        _missleNode = null;
    }

    private void SetBuffInfo(KnifeSkinConfig config)
    {
        buffInfoList.Clear();
        foreach (var buffNeed in config.Buff)
        {
            // A buff count of 0 marks a buff for the owner; any other count sends it to the
            // target.
            buffInfoList.Add(new BuffInfo(buffNeed.id,buffNeed.count==0?BuffTarget.OWEN:BuffTarget.TARGET));
        }
    }

    public void SetActor(ActorBasicState actor, ActorFollowType followType)
    {
        var knifeMgr = Singleton<GameManager>.Instance.KnifeMgr;
        type = followType;
        _actor = actor;
        _owenOrienter = _actor.transform.GetComponent<ActorOrienter>();
        // Missiles spawn from a child tagged MissileNode, or from the owner when there is none.
        _missleNode = ComponentUtil.FindChildWithTag("MissileNode", transform);
        if (_missleNode == null)
        {
            _missleNode = _actor.transform;
        }
        // PercentValue is in ten-thousandths: 5000 gives 0.5, so the knife hits with half the
        // owner's attack and base crit, fixed at binding time.
        float real = knifeMgr.PercentValue * .0001f;
        attackAttributes = new AttackAttributes()
                           {

                               atk = _actor.Attack.Atk * real,
                               abilityCrit = _actor.Attack.BaseCrit * real
                           };

        // Both subscriptions are removed again in ActorDie.
        actor.Attack.OnHitEvent += OnHit;
        actor.OnDyingEvent += ActorDie;

        SetLayer();
        OnEnable();
    }

    private void ActorDie(ActorBasicState actor)
    {
        actor.OnDyingEvent -= ActorDie;
        actor.Attack.OnHitEvent -= OnHit;

        _actor = null;
        _owenOrienter = null;
        _missleNode = null;
    }

    void OnHit(BaseAttackState attack, HitType hitState)
    {
        // A successful roll picks either attack state with equal chance.
        if (RandomUtil.RandomInt() <= frequency)
        {
            follow.SetAttackState(RandomUtil.Random() < 0.5 ? FollowState.ATTACKING_FIRST : FollowState.ATTACKING_SECOND);
        }
    }

    void AddBuff()
    {
        if (_actor == null || !_actor.IsAlive)
            return;
        for (int i = 0; i < buffInfoList.Count; i++)
        {
            var info = buffInfoList[i];
            if (info.target == BuffTarget.OWEN)
            {
                _actor.Attack.AddBuff(info.buffId, 1, _actor.Attack);
                if (Global.DEBUG)
                {
                    Debug.LogWarning(info.buffId + "玩家自己bufid");
                }
            }
            else if (info.target == BuffTarget.TARGET)
            {
                // Target buffs go only to a living sufferer that is an ActorAttackState; otherwise
                // that buff is skipped and the loop goes on.
                var state = _actor.Attack.Sufferer != null? (_actor.Attack.Sufferer as ActorAttackState):null;
                if (state == null || !state.Actor.IsAlive)
                    continue;
                state.AddBuff(info.buffId, 1, _actor.Attack);
                if (Global.DEBUG)
                {
                    Debug.LogWarning(info.buffId + "别人bufid");
                }
            }
        }
    }


    bool InnerCDTimeOut()
    {
        float time = Singleton<TimeManager>.Instance.FixedTime;
        // Only a passing check moves lastTriggerTime: with innerCD 3 and a last trigger at 10, a
        // call at 12 returns false and one at 13.5 returns true and records 13.5.
        if (time - lastTriggerTime < innerCD)
            return false;
        lastTriggerTime = time;
        return true;
    }

    public void KnifeFireByOwen(string effectName)
    {
        if (_actor == null || !_actor.IsAlive)
            return;
        if (!InnerCDTimeOut())
        {
            return;
        }
        AddBuff();
        // The missile is placed at the node's x with y and z set to 0.
        FireImple(effectName, new Vector3(_missleNode.position.x,0f,0), _missleNode.rotation, attackAttributes);
    }

    public void KnifeFireByTarget(string effectName)
    {
        if (_actor == null || !_actor.IsAlive)
            return;

        var state = _actor.Attack.Sufferer == null? null : _actor.Attack.Sufferer as ActorAttackState;
        if (state == null || !state.Actor.IsAlive)
            return;
        if (!InnerCDTimeOut())
        {
            return;
        }
        AddBuff();
        // Fires at the sufferer's x and with its rotation, while facing still comes from the owner
        // in FireImple.
        FireImple(effectName, new Vector3(state.Actor.CachedTransform.position.x,0,0), state.Actor.CachedTransform.rotation, attackAttributes);
    }

    public void AddBuffOnly()
    {
        // There is no actor check before the cooldown here, so a call without a living actor still
        // starts the cooldown while AddBuff does nothing.
        if (!InnerCDTimeOut())
        {
            return;
        }
        AddBuff();
    }

    private void FireImple(string name, Vector3 position, Quaternion quaternion, AttackAttributes attackAttributes)
    {
        var missileObject =
            Singleton<ActorResourceManager>.Instance.Spawn(name, position, quaternion, null, true);
        // A failed spawn or a prefab without Missile aborts silently unless debug logging is on.
        if (missileObject == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Failed to fire missile " + name);
            }
            return;
        }
        var missile = missileObject.GetComponent<Missile>();
        if (missile == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Invalid missile prefab! " + name);
            }
            return;
        }
        missile.OnFire(attackAttributes, _actor.Attack, AttributesInheritType.UseSelf, _owenOrienter.IsFacingRight);
    }

    public void Attack()
    {
        // SetColliderPoint must run first because BoxCast reads the fields it fills.
        SetColliderPoint();
        BoxCast();
    }


    void SetColliderPoint()
    {
        var offset = _collider.offset;
        var size = _collider.size;

        var halfX = size.x * 0.5f;
        var halfY = size.y * 0.5f;

        Vector3 left_top = new Vector3(offset.x - halfX, offset.y + halfY, 0);
        Vector3 right_top = new Vector3(offset.x + halfX, offset.y + halfY, 0);
        Vector3 left_bottom = new Vector3(offset.x - halfX, offset.y - halfY, 0);
        leftTopPint = transform.TransformPoint(left_top);
        rightTopPoint = transform.TransformPoint(right_top);
        leftBottomPoint = transform.TransformPoint(left_bottom);

        // The origin is the midpoint of the left edge, then moved 0.2 units along the top edge
        // into the box.
        orignPoint = new Vector3((leftTopPint.x - leftBottomPoint.x) * .5f + leftBottomPoint.x,
            (leftTopPint.y - leftBottomPoint.y) * .5f + leftBottomPoint.y, 0);

        dir = rightTopPoint - leftTopPint;
        orignPoint = orignPoint + dir.normalized * 0.2f;
        // The cast shape is a 0.1-wide slice as tall as the left edge's vertical span, swept along
        // the top edge for that edge's full length.
        this.size = new Vector2(0.1f, leftTopPint.y - leftBottomPoint.y);
        // Vector2.Angle is unsigned, so the angle lies between 0 and 180 degrees.
        boxAngle = Vector2.Angle(Vector2.right, dir);
    }


    void BoxCast()
    {
        int count = Physics2D.BoxCastNonAlloc(orignPoint, size,boxAngle, dir,results, dir.magnitude, enemyColliderLayer);
        for (int i = 0; i < count;i++ )
        {
            // The ActorBasicState is looked up on each hit collider's parent, and hits without one
            // are skipped.
            var target = results[i].collider.transform.parent.GetComponent<ActorBasicState>();
            if (target == null)
                continue;
            target.OnHurtByKnife(attackAttributes.atk, attackAttributes.abilityCrit);
            if (Global.LOG)
            {
                Debug.Log(string.Format("斩魄刀攻击 附带当前玩家属性:{0},百分比:{1}", target.Id, Singleton<GameManager>.Instance.KnifeMgr.PercentValue));
            }
        }
    }


    private void SetLayer()
    {
        if (_actor == null || !_actor.IsAlive)
            return;
        // An offset of 0 targets EnemyHurtCollider and any other value targets HurtCollider; the
        // mask is set only if the actor is alive at binding time.
        enemyColliderLayer = _actor.Attack.AttackLayerOffset == 0 ?
            (1 << LayerMask.NameToLayer("EnemyHurtCollider")) :
            (1 << LayerMask.NameToLayer("HurtCollider"));
    }

    void OnDrawGizmosSelected()
    {

        // The collider is fetched here because in the editor Awake may not have run.
        _collider = GetComponent<BoxCollider2D>();
        SetColliderPoint();
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(leftTopPint, 0.1f);

        Gizmos.color = Color.red;
        Gizmos.DrawSphere(leftBottomPoint, 0.1f);

        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(rightTopPoint, 0.1f);

        Gizmos.color = Color.white;
        Gizmos.DrawSphere(orignPoint, 0.1f);
    }

}
