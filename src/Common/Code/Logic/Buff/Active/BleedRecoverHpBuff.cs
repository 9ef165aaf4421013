/*
 * Each tick, drains a level-based fraction of the target's maximum health and hands the drained
 * amount back as healing, split over the living non-Skeleton actors of the target's camp. OnInit
 * picks the ratio once from the level table. OnTick does the drain and the heal, and does nothing
 * while the target's SpecialState.IsDebar is set. Both DeepClone overloads pass the same value
 * array, so clones share the table.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class BleedRecoverHpBuff : Buff
{
    /// <summary>
    /// Per-level drain ratios, indexed by Level - 1, as fractions of MaxHealth; for example, 0.05
    /// drains 5% per tick.
    /// </summary>
    private float[] _value;
    private float _loseHpRatio;

    public BleedRecoverHpBuff()
    {
    }

    public BleedRecoverHpBuff(int id, float[] duration, int descId, int fxId, int flag, float[] value)
        : base(id, duration, descId, fxId, flag)
    {
        _value = value;
    }

    public void Init(int id, float[] duration, int descId, int fxId, int flag, float[] value)
    {
        Init(id, duration, descId, fxId, flag);
        _value = value;

    }

    public override Buff DeepClone()
    {
        return new BleedRecoverHpBuff(Id, Duration, DescId, FxId, Flag, _value);
    }

    public override void DeepClone(Buff buff)
    {
        BleedRecoverHpBuff temp = buff as BleedRecoverHpBuff;
        temp.Init(Id, Duration, DescId, FxId, Flag, _value);
    }

    public float[] Value
    {
        get
        {
            return _value;
        }
        set
        {
            _value = value;
        }
    }

    protected override void OnInit()
    {
        // Levels beyond the table fall back to a zero ratio, so each tick then drains and heals
        // nothing.
        if (Level > _value.Length)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("BleedRecoverHpBuff {0}, No _value for level {1}", Id, Level));
            }
            _loseHpRatio = 0f;
        }
        else
        {
            _loseHpRatio = _value[Level - 1];
        }
    }

    protected override void OnTick(float delta)
    {
        var isDebar = _target.Actor.SpecialState.IsDebar;
        if (isDebar)
        {
            if(Global.DEBUG)
            {
                Debug.Log(string.Format("{0}被灵魂禁锢 无法触发苦痛再生效果",TargetCharName));
            }
            return;
        }

        var preHp = _target.Actor.Health;
        var loseHpValue = _loseHpRatio * _target.Actor.MaxHealth;
        // Caps the loss at current health: with MaxHealth 1000, ratio 0.1 and Health 60, the loss
        // is 60, not 100.
        var finalLoseValue = preHp > loseHpValue ? loseHpValue : preHp;

        _target.Actor.OnDOT(_caster,finalLoseValue,false,ActorBasicState.HpChangeMiscType.Default);

        if (Global.DEBUG)
        {
            Debug.Log(string.Format("{0}触发苦痛再生效果 失去血量:{1}  灵骸血量上限：{2} 掉血比例:{3} time:{4}",TargetCharName,finalLoseValue,_target.Actor.MaxHealth,_loseHpRatio, Singleton<TimeManager>.Instance.SystemTimeInt));
        }

        // add hp
        var levelManger = Singleton<LevelManager>.Instance;
        var allActor = levelManger.GetActorList(_target.Camp);     
        var liveCount = levelManger.GetLiveActorCount(_target.Camp);

        // A camp with no live actors gets no healing, and this return also keeps the division
        // below from dividing by zero.
        if (liveCount <= 0)
        {
            return;
        }

        float _finalAddHp = finalLoseValue / liveCount;
        // Each share is capped at half the drained amount: with 100 lost and 1 live actor the
        // share is 50, and with 4 live actors it is 25.
        _finalAddHp = Mathf.Min(_finalAddHp, finalLoseValue * 0.5f);

        for (var i = 0; i < allActor.Count;i++)
        {
            var actor = allActor[i];
            // Skeleton forms and dead actors get no share, but each share was sized by
            // GetLiveActorCount above.
            if (actor.FormType == FormType.Skeleton || !actor.IsAlive)
            {
                continue;
            }
            if(Global.DEBUG)
            {
                Debug.Log(string.Format("苦痛再生为camp:{0}角色:{1},加血:{2} time:{3}",actor.Attack.Camp,actor.Id,_finalAddHp,Singleton<TimeManager>.Instance.SystemTimeInt));
            }
            actor.ModifyHealth(_finalAddHp, false);
        }
    }
}
