/*
 * On enable, damages the target once, by an amount based on the caster's maximum health, split
 * across the live actors of the target's camp and capped per actor. OnInit picks the level's
 * SkeletonHurt entry, and OnEnable computes the hit and stores it in _hurt. A hit that would take
 * all the target's remaining health is delayed by half a second of unscaled time through
 * TimerEventMgr. OnDelayModify then applies it only if the buff is still enabled.
 */
using UnityEngine;

public class SkeletonDieBuff : Buff
{
    /// <summary>
    /// Per-level damage settings: hurtPct is a fraction of caster MaxHealth and maxHurtPct is a cap
    /// relative to that total. Each SuddenPct is added to 1 as a multiplier when the caster
    /// IsSuddenDie.
    /// </summary>
    public struct SkeletonHurt
    {
        public float hurtPct;
        public float hurtSuddenPct;
        public float maxHurtPct;
        public float maxHurtSuddenPct;

        public SkeletonHurt(float hurtPct, float hurtSuddenPct, float maxHurtPct, float maxHurtSuddenPct)
        {
            this.hurtPct = hurtPct;
            this.hurtSuddenPct = hurtSuddenPct;
            this.maxHurtPct = maxHurtPct;
            this.maxHurtSuddenPct = maxHurtSuddenPct;
        }
    }
    
    private SkeletonHurt[] _values;
    private SkeletonHurt _hurtRatio;

    /// <summary>
    /// Damage per target, computed in OnEnable and reused by the delayed callback.
    /// </summary>
    private float _hurt;

    public SkeletonDieBuff()
    {
    }

    public SkeletonDieBuff(int id, float[] duration, int descId, int fxId, int flag, SkeletonHurt[] values) 
        : base(id, duration, descId, fxId, flag)
    {
        _values = values;
    }

    public SkeletonHurt[] Values
    {
        get { return _values; }
        set { _values = value; }
    }

    public override Buff DeepClone()
    {
        return new SkeletonDieBuff(Id, Duration, DescId, FxId, Flag, _values);
    }

    public override void DeepClone(Buff buff)
    {
        SkeletonDieBuff temp = buff as SkeletonDieBuff;
        temp.Init(Id, Duration, DescId, FxId, Flag, _values);
    }

    public void Init(int id, float[] duration, int descId, int fxId, int flag, SkeletonHurt[] values)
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
                Debug.LogWarning(string.Format("SkeletonDieBuff {0}, No _value for level {1}", Id, Level));
            }

            _hurtRatio = new SkeletonHurt();
        }
        else
        {
            _hurtRatio = _values[Level - 1];
        }
    }
    protected override void OnEnable()
    {
        var levelManger = Singleton<LevelManager>.Instance;
        int count = levelManger.GetLiveAcotrCountEx(_target.Camp);
        // With zero live actors nothing is dealt, and this return also guards the division below.
        if (count == 0)
        {
            return;
        }

        var casterActor = _caster.Actor;
        var suddenDieMode = casterActor.IsSuddenDie;
        var totalHurtValue = _hurtRatio.hurtPct * casterActor.MaxHealth * (1 + (suddenDieMode ? _hurtRatio.hurtSuddenPct : 0f));
        var maxHurtValue = totalHurtValue * _hurtRatio.maxHurtPct *
                              (1 + (suddenDieMode ? _hurtRatio.maxHurtSuddenPct : 0f));
        // Example: caster MaxHealth 1000, hurtPct 0.6 and maxHurtPct 0.5 with no sudden die give a
        // total of 600 and a cap of 300. With 3 live actors each takes min(200, 300) = 200; with 1
        // live actor it is min(600, 300) = 300.
        _hurt = Mathf.Min(totalHurtValue / count, maxHurtValue);

        var hp = _target.Actor.Health;
        // A lethal hit goes through the delayed path; a smaller one is applied at once.
        if (_hurt >= hp)
        {
            Singleton<TimerEventMgr>.Instance.Add(0.5f, new Callback(OnDelayModify), TimeType.Unscaled);
        }
        else
        {
            _target.Actor.OnDOT(_caster, _hurt, false, ActorBasicState.HpChangeMiscType.SkeletonHurt);

            if (Global.DEBUG)
            {
                Debug.Log(string.Format("{0}中了同归于尽效果,掉血:{1} 突然死亡:{2} time:{3} ",TargetCharName,_hurt.RoundToInt(),suddenDieMode,Singleton<TimeManager>.Instance.SystemTimeInt));
            }
        }
        
    }

    void OnDelayModify()
    {
        // The buff may have been disabled during the 0.5 s wait, and then the stored hit is
        // dropped.
        if (!IsEnabled)
        {
            return;
        }

        _target.Actor.OnDOT(_caster, _hurt, false, ActorBasicState.HpChangeMiscType.SkeletonHurt);
        if (Global.DEBUG)
        {
            Debug.Log(string.Format("{0}中了同归于尽效果,掉血:{1} time:{2} 被炸死 ",TargetCharName,_hurt.RoundToInt(),Singleton<TimeManager>.Instance.SystemTimeInt));
        }
    }

    protected override void OnDisable()
    {
    }
    public override bool IsOverlapped
    {
        get { return true; }
    }
}
