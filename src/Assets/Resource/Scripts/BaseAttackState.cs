/*
 * Shared base for anything that deals or takes hits, holding camp, restraint, the current hit
 * parameters, the last attacker and the last target. Init must run before combat: it sets camp and
 * restraint, derives the collision layer offset and clears the remembered attacker and target. A
 * hit flows through OnHurt on the target, which stores the attacker and calls the attacker's
 * OnHit; OnHit stores the target and raises OnHitEvent. Subclasses supply the attack numbers and
 * the skill lookup.
 */
using UnityEngine;

/// <summary>
/// 攻击方的公共状态：阵营、克制类型、当前打击参数、攻防数值，
/// 以及最近一次命中的目标(Sufferer)和最近一次攻击自己的对象(Attacker)。
/// 命中目标时 OnHit 通知 OnHitEvent(被动技能等据此触发)。
/// </summary>
public abstract class BaseAttackState : MonoBehaviour {

    /// <summary>
    /// An Inspector value, copied into _type in Awake.
    /// </summary>
    public AttackerType type;

    [SerializeField]
    protected AttackBlock _attackBlock = new AttackBlock();
    [SerializeField]
    protected float _atkSpeed = 1f;

    /// <summary>
    /// Copy of type taken in Awake, available to subclasses.
    /// </summary>
    protected AttackerType _type;
    protected BaseAttackState _parent;

    private Camp _camp;
    private Restrain _restrain;
    private int _attackLayerOffset;
    private BaseAttackState _attacker;
    private BaseAttackState _sufferer;

    public event Callback<BaseAttackState, HitType> OnHitEvent;

    public Camp Camp {
        get { return _camp; }
    }

    public Restrain Restrain {
        get { return _restrain; }
    }

    /// <summary>
    /// 攻击碰撞层偏移：玩家阵营为 0(打 EnemyHurtCollider)，其他阵营为 1(打 HurtCollider)
    /// </summary>
    public int AttackLayerOffset {
        get { return _attackLayerOffset; }
    }

    /// <summary>
    /// 当前的打击参数(持续伤害等也按它结算)
    /// </summary>
    public AttackBlock AttackBlock {
        get { return _attackBlock; }
    }

    /// <summary>
    /// 发出者(如飞行道具所属角色的攻击状态)，没有则为 null
    /// </summary>
    public BaseAttackState Parent {
        get { return _parent; }
    }

    /// <summary>
    /// 最近一次攻击自己的对象
    /// </summary>
    public BaseAttackState Attacker {
        get { return _attacker; }
    }

    /// <summary>
    /// 最近一次命中的目标
    /// </summary>
    public BaseAttackState Sufferer {
        get { return _sufferer; }
    }

    public abstract int CurSkillId { get; }

    public abstract int CurSkillPhase { get; }

    public virtual float AtkSpeed {
        get { return _atkSpeed; }
    }

    public abstract float Atk { get; }

    public abstract float BaseAtk { get; }

    public abstract float AbilityCrit { get; }

    public abstract float BaseAbilityCrit { get; }

    public abstract float CritDamagePct { get; set; }

    public abstract float FinalDamagePct { get; }

    /// <summary>
    /// 伤害的额外系数：释放技能时按技能强化系数提高
    /// </summary>
    public float DamageFactorExtras {
        get {
            // No active skill (id 0) or an unknown skill gives a factor of 1; a skill with
            // EnhanceFactor 0.2 gives 1.2.
            int skillId = CurSkillId;
            if (skillId == 0) {
                return 1f;
            }
            SkillInstance skill = GetSkill(skillId);
            return skill != null ? 1f + skill.EnhanceFactor : 1f;
        }
    }

    protected virtual void Awake() {
        _type = type;
    }

    protected virtual void Start() {
    }

    public virtual void Init(Camp camp) {
        Setup(camp, Restrain.None);
    }

    public virtual void Init(Camp camp, Restrain restrain) {
        Setup(camp, restrain);
    }

    private void Setup(Camp camp, Restrain restrain) {
        _camp = camp;
        _restrain = restrain;
        _attackLayerOffset = camp == Camp.Player ? 0 : 1;
        // Reset on every Init, so references from an earlier fight are dropped.
        _attacker = null;
        _sufferer = null;
    }

    public abstract SkillInstance GetSkill(int id);

    /// <summary>
    /// 被 attacker 的攻击打中：记下攻击者并通知攻击者命中
    /// </summary>
    public virtual bool OnHurt(BaseAttackState attacker, bool isAttackForward, AttackBlock attackBlock, Vector3 hitPosition, Vector3 hurtPosition) {
        // The attacker is recorded even when null, which clears the previous one.
        _attacker = attacker;
        if (attacker != null) {
            // Always reported as a normal hit, and the base version always accepts the hit by
            // returning true.
            attacker.OnHit(this, attackBlock, HitType.Normal);
        }
        return true;
    }

    /// <summary>
    /// 命中 target：记下目标并通知 OnHitEvent
    /// </summary>
    public virtual void OnHit(BaseAttackState target, AttackBlock attackBlock, HitType hitType) {
        _sufferer = target;
        if (OnHitEvent != null) {
            OnHitEvent(this, hitType);
        }
    }
}
