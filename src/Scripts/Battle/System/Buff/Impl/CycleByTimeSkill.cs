/*
 * Applies the skill's level buffs to a set of targets on an unscaled-time timer, either at a fixed
 * interval or at a random delay between MinInterval and MaxInterval. OnEnable picks the mode and
 * starts the timer, and OnDisable cancels it. Each fire clears _targets, stops if the owner is
 * missing or dead, gathers targets by TargetType and applies each buff entry for the current
 * level, at once or after its own delay through AddBuffById. _timer holds the one live timer
 * shared by these steps.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CycleByTimeSkill : PassiveSkill {

    float _minInterval;

    float _maxInterval;

    bool _needRandom;

    int _fxId;

    /// <summary>
    /// Refilled by FindTargets on every fire and read by AddBuff, including delayed AddBuffById
    /// calls that run later.
    /// </summary>
    List<ActorAttackState> _targets = new List<ActorAttackState>();

    TimerEvent _timer;

    public CycleByTimeSkill( int id, bool isAwaysAdd, AffectTarget targetType, int descId, int nameId, BuffConfig[][] buffList, float delay,
                             ActiveType enableType, int fxId, float mininterval, float maxinterval )
        : base(id, isAwaysAdd, targetType, descId, nameId, buffList, delay, enableType) {
        _fxId = fxId;
        _minInterval = mininterval;
        _maxInterval = maxinterval;

        _targets.Clear();
    }

    protected CycleByTimeSkill( CycleByTimeSkill source )
        : base(source.Id, source.IsAwaysAdd, source.TargetType, source.DescId, source.NameId, source.BuffList, source.Delay, source.EnableType) {
        _fxId = source.FxId;
        _minInterval = source.MinInterval;
        _maxInterval = source.MaxInterval;
        _targets.Clear();
    }

    public float MinInterval {
        get { return _minInterval; }
        set { _minInterval = value; }
    }

    public float MaxInterval {
        get { return _maxInterval; }
        set { _maxInterval = value; }
    }

    public int FxId {
        get { return _fxId; }
        set { _fxId = value; }
    }

    public override PassiveSkill DeepClone() {
        return new CycleByTimeSkill(this);
    }

    protected override void OnEnable() {
        // The 15-second fallback applies only when Global.DEBUG is set; otherwise zero intervals
        // are kept.
        if (_minInterval == 0 && _maxInterval == 0 && Global.DEBUG) {
            Debug.LogWarning("CycleByTimeSkill interval can not zero! set defaultvalue 15");
            _minInterval = 15;
            _maxInterval = 15;
        }

        _targets.Clear();
        //是否有随机时间
        _needRandom = !(_minInterval == _maxInterval);

        // A timer left from an earlier enable is cancelled first, so two timers never drive the
        // same skill.
        ClearTimer();
        AddTick();
    }

    protected override void OnDisable() {
        // The intervals and fx id are zeroed here, so a later OnEnable sees 0 and 0 unless they
        // are set again.
        _fxId = 0;
        _minInterval = 0;
        _maxInterval = 0;
        _targets.Clear();

        ClearTimer();
    }

    private void ClearTimer() {
        if (_timer != null) {
            _timer.Cancel();
            _timer = null;
        }
    }

    private void AddTick() {
        if (!_needRandom) {
            // Fixed interval: one timer is created with _minInterval as its period. OnTick does
            // not re-arm it, so further fires depend on this timer repeating.
            _timer = Singleton<TimerEventMgr>.Instance.Add(0, OnTick, 0, _minInterval, TimeType.Unscaled);
        } else {
            ClearTimer();
            // Random interval: a one-shot delay is drawn from Random.Range; for example, min 10
            // and max 20 gives a delay from 10 to 20 seconds. OnTick draws a new delay after each
            // fire.
            _timer = Singleton<TimerEventMgr>.Instance.Add(UnityEngine.Random.Range(_minInterval, _maxInterval), OnTick, TimeType.Unscaled);
        }
    }

    void OnTick() {
        _targets.Clear();

        // A missing or dead owner stops the cycle until the next OnEnable.
        if (_attack == null || !_attack.Actor.IsAlive) {
            ClearTimer();
            return;
        }

        FindTargets();
        SetBuffToTarget();

        if (_needRandom) {
            ClearTimer();
            _timer = Singleton<TimerEventMgr>.Instance.Add(UnityEngine.Random.Range(_minInterval, _maxInterval), OnTick, TimeType.Unscaled);
        }
    }

    private void SetBuffToTarget() {
        // BuffList is indexed by Level - 1, and a level past its end adds nothing on this fire.
        if (Level > BuffList.Length) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("Passive skill {0}, No buff for level {1}", Id, Level));
            }
            return;
        }
        foreach (var buffcfg in BuffList[Level - 1]) {
            int id = buffcfg.id;
            // Delayed entries are scheduled by id on fixed time, and AddBuffById looks up their
            // level again when they fire.
            if (buffcfg.delay > 0) {
                Singleton<TimerEventMgr>.Instance.Add(buffcfg.delay, AddBuffById, id, TimeType.Fixed);
            } else {
                AddBuff(id, buffcfg.level);
            }
        }
    }

    private void AddBuffById( object obj ) {
        int id = (int)obj;
        var buffList = BuffList[Level - 1];
        // Each fire applies every entry with this id, so an id listed twice for the level is added
        // twice per fire.
        for (int j = 0; j < buffList.Length; j++) {
            if (buffList[j].id == id) {
                AddBuff(id, buffList[j].level);
            }
        }
    }

    void AddBuff( int id, int level ) {
        for (int i = 0; i < _targets.Count; i++) {
            ActorAttackState target = _targets[i];
            // A failed Sufferer or Attacker cast leaves a null entry; null entries and dead actors
            // are skipped.
            if (target == null || !target.Actor.IsAlive) { continue; }

            Buff buff = target.FindBuff(id);
            // Unless IsAwaysAdd is set, a target that already has this buff id is left alone.
            if (buff != null && !IsAwaysAdd) {
                continue;
            }

            target.AddBuff(id, level, _attack);
        }
    }

    void FindTargets()
    {
        switch (TargetType)
        {
            case AffectTarget.Self:
                {
                    _targets.Add(_attack);
                    break;
                }
            case AffectTarget.Sufferer:
                {
                    _targets.Add(_attack.Sufferer as ActorAttackState);

                    break;
                }
            case AffectTarget.Attacker:
                {
                    BaseAttackState attaker = _attack.Attacker;
                    // A child attacker is replaced by its Parent, going up one level only.
                    if (attaker.Parent != null)
                    {
                        attaker = attaker.Parent;
                    }
                    _targets.Add(attaker as ActorAttackState); 
                    break;
                }
            case AffectTarget.Weakness:
                {
                    ActorBasicState frailestActor = Singleton<LevelManager>.Instance.FindFrailestActor(_attack.Camp);
                    if (frailestActor != null)
                    {
                        _targets.Add(frailestActor.Attack);
                    }
                    break;
                }
            default:
                {
                    LevelManager levelMgr = Singleton<LevelManager>.Instance;
                    List<ActorBasicState> actorList = null;
                    Camp camp = _attack.Camp;
                    if (TargetType == AffectTarget.Teammates)
                    {
                        actorList = levelMgr.GetActorList(camp);
                    }
                    else if (TargetType == AffectTarget.AllEnemies)
                    {
                        // The enemy camp is found by swapping 0 and 1: camp 0 targets camp 1, and
                        // any other camp value targets camp 0.
                        actorList = levelMgr.GetActorList((Camp)((int)camp == 0 ? 1 : 0));
                    }
                    for (int index = 0; index < actorList.Count; index++)
                    {
                        _targets.Add(actorList[index].Attack); 
                    }
                    break;
                }
        }
    }
}
