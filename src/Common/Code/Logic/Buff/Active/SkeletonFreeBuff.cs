/*
 * Raises the target's AdditionalMpCostRatio by a fixed amount for a level-based time and removes
 * the raise on disable. OnInit picks the level's SkeletonTime entry and sets the remaining time,
 * lengthened by timeSuddenPct when the caster IsSuddenDie. OnEnable adds the ratio and OnDisable
 * subtracts the same value, so the two calls must stay paired.
 */
using UnityEngine;

public class SkeletonFreeBuff : Buff
{
    private SkeletonTime[] _values;
    private SkeletonTime _buffValue;
    /// <summary>
    /// A single ratio for all levels, unlike the per-level time table.
    /// </summary>
    private float _mpCostRatio;

    public SkeletonFreeBuff()
    {
    }

    public SkeletonFreeBuff(int id, float[] duration, int descId, int fxId, int flag, SkeletonTime[] values,float mpCostRatio)
        : base(id, duration, descId, fxId, flag)
    {
        _values = values;
        _mpCostRatio = mpCostRatio;
    }

    public float MpCostRatio
    {
        get { return _mpCostRatio; }
        set { _mpCostRatio = value; }
    }
    public SkeletonTime[] Values
    {
        get { return _values; }
        set { _values = value; }
    }

    public override Buff DeepClone()
    {
        return new SkeletonFreeBuff(Id, Duration, DescId, FxId, Flag, _values,_mpCostRatio);
    }

    public override void DeepClone(Buff buff)
    {
        SkeletonFreeBuff temp = buff as SkeletonFreeBuff;
        temp.Init(Id, Duration, DescId, FxId, Flag, _values,_mpCostRatio);
    }

    public void Init(int id, float[] duration, int descId, int fxId, int flag, SkeletonTime[] values,float mpCostRatio)
    {
        Init(id, duration, descId, fxId, flag);
        _values = values;
        _mpCostRatio = mpCostRatio;
    }

    protected override void OnInit()
    {
        if (Level > _values.Length)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("SkeletonFreeBuff {0}, No _value for level {1}", Id, Level));
            }

            _buffValue = new SkeletonTime();
        }
        else
        {

            _buffValue = _values[Level - 1];
        }

        var isSuddenDieMode = _caster.Actor.IsSuddenDie;
        var timeSuddenPct = isSuddenDieMode ? _buffValue.timeSuddenPct : 0f;
        // Example: time 5 with timeSuddenPct 0.2 gives 6 seconds under sudden die, and 5
        // otherwise. Unlike SkeletonDebarBuff, the time is set here in OnInit rather than in
        // OnEnable.
        var leftTime = _buffValue.time*(1 + timeSuddenPct);

        ResetLeftTime(leftTime);

        if (Global.DEBUG)
        {
            Debug.Log(string.Format("{0}中了灵魂释放效果 被沉默 总时间：{1} 基础时间:{2} 突然死亡加成系数:{3} 突然死亡:{4} time:{5}",
                TargetCharName, leftTime
                , _buffValue.time, timeSuddenPct, isSuddenDieMode, Singleton<TimeManager>.Instance.SystemTimeInt));
        }
    }

    protected override void OnEnable()
    {
        _target.Actor.AdditionalMpCostRatio += _mpCostRatio;
    }
    protected override void OnDisable()
    {
        // Subtracts rather than resets, so additions from other sources stay in place;
        // _mpCostRatio must not change between enable and disable, or the total drifts.
        _target.Actor.AdditionalMpCostRatio -= _mpCostRatio;
        if (Global.DEBUG)
        {
            Debug.Log(string.Format("{0}解除沉默",TargetCharName));
        }
    }
    protected override void OnTick(float delta)
    {
        if (Global.DEBUG)
        {
            Debug.Log(string.Format("{0}解除沉默倒计时:{1}",TargetCharName,DurationLeft));
        }
    }

    public override bool IsOverlapped
    {
        get { return true; }
    }
}
