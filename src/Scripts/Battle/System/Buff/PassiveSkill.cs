/*
 * Runs one passive skill for one actor. Enable binds the skill to the owner's attack state and
 * resets its trigger flag, and subclasses call AddBuff when their condition is met. AddBuff checks
 * the enable state, the one-shot rule and the level, then runs AddLevelBuff now or after Delay.
 * AddLevelBuff adds each buff of the current level, using each buff's own delay where set. Every
 * buff goes through AddBuffToTargets, which uses FindTargets to turn TargetType into a list of
 * attack states. Delayed callbacks check again that the skill is still enabled and its owner
 * alive, because Disable may run while timers are pending.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

using Newtonsoft.Json;

/// <summary>
/// 被动技能基类。模板由 PassiveSkillManager 从 PassiveSkillConfig(json，按 id)加载，角色加被动技能时复制一份。
/// 战斗开始时 Enable(挂到角色的攻击状态 _attack 上，子类在 OnEnable 里监听触发条件)，条件满足时 AddBuff：
/// 按技能等级取 BuffList 里的 buff，延迟 Delay 秒后加给 TargetType 指定的目标。
/// </summary>
public abstract class PassiveSkill {
    int _id;

    bool _isAwaysAdd;

    AffectTarget _targetType;

    int _descId;

    int _nameId;

    /// <summary>
    /// Indexed by level minus one, so level 1 uses BuffList[0].
    /// </summary>
    BuffConfig[][] _buffList;

    float _delay;

    ActiveType _enableType;

    /// <summary>
    /// Starts at 1 because AddLevelBuff reads BuffList[_level - 1].
    /// </summary>
    int _level = 1;

    bool _isEnabled;

    bool _isTriggered;

    /// <summary>
    /// Set by Enable and cleared by Disable. AddBuff and the delayed callbacks return early while
    /// it is null.
    /// </summary>
    protected ActorAttackState _attack;

    public PassiveSkill() {
    }

    public PassiveSkill( int id, bool isAwaysAdd, AffectTarget targetType, int descId, int nameId, BuffConfig[][] buffList, float delay, ActiveType enableType ) {
        _id = id;
        _isAwaysAdd = isAwaysAdd;
        _targetType = targetType;
        _descId = descId;
        _nameId = nameId;
        _buffList = buffList;
        _delay = delay;
        _enableType = enableType;
    }

    public int Id {
        get { return _id; }
        set { _id = value; }
    }

    /// <summary>
    /// 目标身上已有同一个 buff 时是否还加
    /// </summary>
    public bool IsAwaysAdd {
        get { return _isAwaysAdd; }
        set { _isAwaysAdd = value; }
    }

    public AffectTarget TargetType {
        get { return _targetType; }
        set { _targetType = value; }
    }

    public int DescId {
        get { return _descId; }
        set { _descId = value; }
    }

    public int NameId {
        get { return _nameId; }
        set { _nameId = value; }
    }

    /// <summary>
    /// 各等级要加的 buff
    /// </summary>
    public BuffConfig[][] BuffList {
        get { return _buffList; }
        set { _buffList = value; }
    }

    public float Delay {
        get { return _delay; }
        set { _delay = value; }
    }

    public ActiveType EnableType {
        get { return _enableType; }
        set { _enableType = value; }
    }

    [JsonIgnore]
    public int Level {
        get { return _level; }
        set { _level = value; }
    }

    /// <summary>
    /// 本次生效以来是否触发过(加过 buff)
    /// </summary>
    [JsonIgnore]
    public bool IsTriggered {
        get { return _isTriggered; }
    }

    public abstract PassiveSkill DeepClone();

    /// <summary>
    /// Calling Enable twice does nothing. A fresh enable clears IsTriggered, so an Once skill can
    /// fire again after a Disable/Enable cycle.
    /// </summary>
    public void Enable( ActorAttackState attack ) {
        if (_isEnabled) {
            return;
        }

        _attack = attack;
        _isEnabled = true;
        _isTriggered = false;
        OnEnable();
    }

    public void Disable() {
        if (!_isEnabled) {
            return;
        }

        // OnDisable runs while _attack is still set, so subclasses can unhook from it before it is
        // cleared.
        OnDisable();
        _isEnabled = false;
        _attack = null;
    }

    protected virtual void OnEnable() {
    }

    protected virtual void OnDisable() {
    }

    /// <summary>
    /// 触发：把当前等级的 buff 加给目标(有 Delay 时延迟加)
    /// </summary>
    protected void AddBuff() {
        if (!_isEnabled || _attack == null) {
            return;
        }

        // An Once skill fires only once per enable. Later calls return until Enable runs again
        // after a Disable.
        if (_enableType == ActiveType.Once && _isTriggered) {
            return;
        }

        // Level N needs BuffList to have at least N entries. With 2 entries, level 3 logs a
        // warning in debug builds and adds nothing.
        if (_buffList == null || _level > _buffList.Length) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("Passive skill {0}, No buff for level {1}", Id, Level));
            }
            return;
        }

        // The flag is set before the delay starts, so a second Once trigger during the delay is
        // already blocked.
        _isTriggered = true;
        if (_delay > 0f) {
            // The timer uses fixed time, and the skill delay runs before the per-buff delays.
            // Example: Delay 1 and a config delay of 0.5 add that buff 1.5 seconds after the
            // trigger.
            Singleton<TimerEventMgr>.Instance.Add(_delay, AddLevelBuff, TimeType.Fixed);
        } else {
            AddLevelBuff();
        }
    }

    public virtual string GetDesc( int level ) {
        return string.Format(LanUtil.GetLanStr(DescId), GetBuffDesc(level));
    }

    protected string GetBuffDesc( int level ) {
        if (_buffList == null || _buffList.Length == 0) {
            return string.Empty;
        }

        // The level is clamped into the list, so level 0 shows level 1 and level 5 with 3 entries
        // shows level 3.
        level = Mathf.Clamp(level, 1, _buffList.Length);
        BuffConfig[] configs = _buffList[level - 1];
        StringBuilder builder = new StringBuilder();
        BuffManager manager = Singleton<BuffManager>.Instance;
        for (int i = 0; i < configs.Length; ++i) {
            // Buff ids with no template are skipped and leave no blank line.
            Buff template = manager.GetTemplate(configs[i].id);
            if (template == null) {
                continue;
            }

            // A newline goes only between entries, so there is none at the start or end.
            if (builder.Length > 0) {
                builder.Append('\n');
            }
            builder.Append(template.GetDesc(configs[i].level));
        }
        return builder.ToString();
    }

    void AddLevelBuff() {
        // Checked again because the timer may fire after Disable or after the owner has died.
        if (!_isEnabled || _attack == null || !_attack.Actor.IsAlive) {
            return;
        }

        BuffConfig[] configs = _buffList[_level - 1];
        for (int i = 0; i < configs.Length; ++i) {
            if (configs[i].delay > 0f) {
                // A buff with its own delay is scheduled separately and gets its config back
                // through the timer parameter.
                Singleton<TimerEventMgr>.Instance.Add(configs[i].delay, AddDelayedBuff, configs[i], TimeType.Fixed);
            } else {
                AddBuffToTargets(configs[i]);
            }
        }

        // OnTriggerBuff is reported once per trigger, right after the immediate buffs. Buffs with
        // their own delay may still be pending at that point.
        _attack.Actor.OnTriggerBuff(Id, true);
    }

    void AddDelayedBuff( object param ) {
        // The delayed path repeats the enable and alive checks, since the owner may have changed
        // in the meantime.
        if (!_isEnabled || _attack == null || !_attack.Actor.IsAlive) {
            return;
        }

        AddBuffToTargets((BuffConfig)param);
    }

    void AddBuffToTargets( BuffConfig config ) {
        List<ActorAttackState> targets = FindTargets();
        for (int i = 0; i < targets.Count; ++i) {
            ActorAttackState target = targets[i];
            // Entries can be null because FindTargets fills the list with as-casts. Null and dead
            // targets are skipped.
            if (target == null || !target.Actor.IsAlive) {
                continue;
            }

            // Unless IsAwaysAdd is set, a target that already has this buff id is left alone.
            if (!_isAwaysAdd && target.FindBuff(config.id) != null) {
                continue;
            }

            // The owner's attack state is passed as the source of every buff this skill adds.
            target.AddBuff(config.id, config.level, _attack);
        }
    }

    List<ActorAttackState> FindTargets() {
        // A new list is built on every call, so targets are found again each time the buffs are
        // added.
        List<ActorAttackState> targets = new List<ActorAttackState>();
        switch (_targetType) {
            case AffectTarget.Self:
                targets.Add(_attack);
                break;
            case AffectTarget.Sufferer:
                targets.Add(_attack.Sufferer as ActorAttackState);
                break;
            case AffectTarget.Attacker: {
                    BaseAttackState attacker = _attack.Attacker;
                    // When the attacker has a Parent, the buff goes to that parent instead of the
                    // attacker itself.
                    if (attacker != null && attacker.Parent != null) {
                        attacker = attacker.Parent;
                    }
                    targets.Add(attacker as ActorAttackState);
                    break;
                }
            case AffectTarget.Weakness: {
                    ActorBasicState frailestActor = Singleton<LevelManager>.Instance.FindFrailestActor(_attack.Camp);
                    if (frailestActor != null) {
                        targets.Add(frailestActor.Attack);
                    }
                    break;
                }
            case AffectTarget.Teammates:
            case AffectTarget.AllEnemies: {
                    Camp camp = _attack.Camp;
                    if (_targetType == AffectTarget.AllEnemies) {
                        // Only camps 0 and 1 are told apart: 0 becomes 1, and any other camp
                        // becomes 0.
                        camp = (Camp)((int)camp == 0 ? 1 : 0);
                    }
                    List<ActorBasicState> actorList = Singleton<LevelManager>.Instance.GetActorList(camp);
                    for (int i = 0; i < actorList.Count; ++i) {
                        targets.Add(actorList[i].Attack);
                    }
                    break;
                }
        }
        return targets;
    }
}
