/*
 * Puts the target's actor into the Debar state for a level-based time and takes it out again on
 * disable. OnInit selects the level's SkeletonTime entry. OnEnable turns that entry into a
 * remaining time, lengthened by timeSuddenPct when the caster IsSuddenDie, and passes it to
 * ResetLeftTime before it switches the state on. BleedRecoverHpBuff and TimeOffsetBuff skip their
 * effects while the target's SpecialState.IsDebar is set.
 */
using UnityEngine;

public class SkeletonDebarBuff : Buff
{
    private SkeletonTime[] _values;
    private SkeletonTime _recoverRatio;
    /// <summary>
    /// Total lock time worked out in OnEnable; it is used only for ResetLeftTime and the debug log.
    /// </summary>
    private float _leftTime;

    public SkeletonDebarBuff()
    {
    }

    public SkeletonDebarBuff(int id, float[] duration, int descId, int fxId, int flag, SkeletonTime[] values)
        : base(id, duration, descId, fxId, flag)
    {
        _values = values;
    }

    public SkeletonTime[] Values
    {
        get { return _values; }
        set { _values = value; }
    }

    public override Buff DeepClone()
    {
        return new SkeletonDebarBuff(Id, Duration, DescId, FxId, Flag, _values);
    }

    public override void DeepClone(Buff buff)
    {
        SkeletonDebarBuff temp = buff as SkeletonDebarBuff;
        temp.Init(Id, Duration, DescId, FxId, Flag, _values);
    }

    public void Init(int id, float[] duration, int descId, int fxId, int flag, SkeletonTime[] values)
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
                Debug.LogWarning(string.Format("SkeletonDebarBuff {0}, No _value for level {1}", Id, Level));
            }

            _recoverRatio = new SkeletonTime();
        }
        else
        {
            _recoverRatio = _values[Level - 1];
        }
    }
    protected override void OnEnable()
    {        
        var isSuddenDieMode = _caster.Actor.IsSuddenDie;
        var timeSuddenPct = isSuddenDieMode ? _recoverRatio.timeSuddenPct : 0f;
        // Example: time 4 and timeSuddenPct 0.5 give 4 * 1.5 = 6 seconds under sudden die, and 4
        // seconds otherwise.
        _leftTime = _recoverRatio.time * (1 + timeSuddenPct);

        ResetLeftTime(_leftTime);
        _target.Actor.ActorStateProxy.SetDebar(true);

        if (Global.DEBUG)
        {
            Debug.Log(string.Format("{0}中了灵魂禁锢效果 总时间：{1} 基础时间:{2} 突然死亡加成系数:{3} 突然死亡:{4} time:{5}",TargetCharName,
                _leftTime
                ,_recoverRatio.time,timeSuddenPct,isSuddenDieMode,Singleton<TimeManager>.Instance.SystemTimeInt));
        }
    }
    protected override void OnDisable()
    {
        if (Global.DEBUG)
        {
            Debug.Log(string.Format("{0}解除灵魂禁锢",TargetCharName));
        }
        // Undoes the SetDebar(true) from OnEnable. The tick below only logs the remaining
        // duration.
        _target.Actor.ActorStateProxy.SetDebar(false);
    }
    protected override void OnTick(float delta)
    {
        if (Global.DEBUG)
        {
            Debug.Log(string.Format("{0}解除禁锢倒计时:{1}", TargetCharName, DurationLeft));
        }
    }

    public override bool IsOverlapped
    {
        get { return true; }
    }

}
