/*
 * On enable, heals the target once by a random fraction of its own maximum health, drawn between a
 * level-based minimum and maximum. OnInit picks the level's RecoverHpRatio entry. RecoverRandomHp
 * scales each bound by its sudden-die bonus when the caster IsSuddenDie, then draws. Nothing is
 * undone on disable.
 */
using System;
using UnityEngine;


public class SkeletonDieRecoverHpBuff : Buff
{
    /// <summary>
    /// Per-level heal bounds as fractions of the target's MaxHealth; under sudden die, minSuddenPct
    /// and maxSuddenPct are each added to 1 and multiply min and max.
    /// </summary>
    public struct RecoverHpRatio
    {
        public float min;
        public float minSuddenPct;
        public float max;
        public float maxSuddenPct;

        public RecoverHpRatio(float min,float minSuddenPct, float max,float maxSuddenPct)
        {
            this.min = min;
            this.minSuddenPct = minSuddenPct;
            this.max = max;
            this.maxSuddenPct = maxSuddenPct;
        }
    }

    private RecoverHpRatio[] _values;
    private RecoverHpRatio _recoverRatio;
    
    public SkeletonDieRecoverHpBuff()
    {
    }

    public SkeletonDieRecoverHpBuff(int id, float[] duration, int descId, int fxId, int flag, RecoverHpRatio[] values)
        : base(id, duration, descId, fxId, flag)
    {
        _values = values;
    }

    public RecoverHpRatio[] Values
    {
        get { return _values; }
        set { _values = value; }
    }

    public override Buff DeepClone()
    {
        return new SkeletonDieRecoverHpBuff(Id, Duration, DescId, FxId, Flag, _values);
    }

    public override void DeepClone(Buff buff)
    {
        SkeletonDieRecoverHpBuff temp = buff as SkeletonDieRecoverHpBuff;
        temp.Init(Id, Duration, DescId, FxId, Flag, _values);
    }

    public void Init(int id, float[] duration, int descId, int fxId, int flag, RecoverHpRatio[] values)
    {
        Init(id, duration, descId, fxId, flag);
        _values = values;
    }

    protected override void OnInit()
    {
        if (Level > _values.Length)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("SkeletonDieRecoverHpBuff {0}, No _value for level {1}", Id, Level));
            }

            // A default struct has every field zero, so a level missing from the table heals
            // nothing.
            _recoverRatio = new RecoverHpRatio();
        }
        else
        {
            _recoverRatio = _values[Level - 1];
        }
    }
    protected override void OnEnable()
    {
        RecoverRandomHp(_caster);
    }
    protected override void OnDisable()
    {
     
    }

    private void RecoverRandomHp(ActorAttackState caster)
    {
        var mode = caster.Actor.IsSuddenDie;
        var minSuddenPct = mode ? _recoverRatio.minSuddenPct : 0;
        var maxSuddenPct = mode ? _recoverRatio.maxSuddenPct : 0;

        var min = _recoverRatio.min*(minSuddenPct + 1);
        var max = _recoverRatio.max * (maxSuddenPct + 1);
        // Example: min 0.1, max 0.2 and maxSuddenPct 0.5 under sudden die give a max of 0.3, so
        // the draw falls between 0.1 and 0.3; with MaxHealth 800 the heal is 80 to 240.
        var result = UnityEngine.Random.Range(min, max);
        
        var actualHp = result*_target.Actor.MaxHealth;

        if (Global.DEBUG)
        {
            Debug.Log(string.Format("{0} 恢复血量:{1} 突然死亡:{2} time:{3} min:{4} max:{5} randomResult:{6} actorMaxHp:{7}",TargetCharName,actualHp,mode,Singleton<TimeManager>.Instance.SystemTimeInt
                ,min,max,result,_target.Actor.MaxHealth));
        }

        _target.Actor.ModifyHealth(actualHp, false);
    }

    public override bool IsOverlapped
    {
        get { return true; }
    }
}
