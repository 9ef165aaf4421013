/*
 * On enable, changes the remaining time of the target's FadeToBlackBuff according to the modify
 * type. Add extends it by a level-based offset, Reset sets it to that offset, and ResetToInit
 * passes the current time straight back to ResetLeftTime. OnInit selects the offset, clamping
 * levels past the table to its last entry, and skips the selection for ResetToInit. Nothing
 * happens if the target has no FadeToBlackBuff or its SpecialState.IsDebar is set.
 */
using UnityEngine;

public class TimeOffsetBuff : Buff
{
    private float[] _values;
    /// <summary>
    /// Offset in seconds applied to the FadeToBlackBuff; it stays unset for ResetToInit, which
    /// never reads it.
    /// </summary>
    private float _timeOffset;
    private BuffModifyType _modifyType;


    public TimeOffsetBuff()
    {
    }

    public TimeOffsetBuff(int id, float[] duration, int descId, int fxId, int flag, float[] timeOffset, BuffModifyType modifyType) : base(id, duration, descId, fxId, flag)
    {
        _values = timeOffset;
        _modifyType = modifyType;
    }

    public float[] Values
    {
        get
        {
            return _values;
        }
        set
        {
            _values = value;
        }
    }
    public BuffModifyType ChangeType
    {
        get
        {
            return _modifyType;
        }
        set
        {
            _modifyType = value;
        }
    }

    public void Init(int id, float[] duration, int descId, int fxId, int flag, float[] timeOffset, BuffModifyType modifyType)
    {
        Init(id, duration, descId, fxId, flag);

        _values = timeOffset;
        _modifyType = modifyType;
    }

    public override Buff DeepClone()
    {
        return new TimeOffsetBuff(Id, Duration, DescId, FxId, Flag, _values, _modifyType);
    }

    public override void DeepClone(Buff buff)
    {
        TimeOffsetBuff temp = buff as TimeOffsetBuff;
        temp.Init(Id, Duration, DescId, FxId, Flag, _values, _modifyType);
    }

    protected override void OnInit()
    {
        // ResetToInit needs no offset, so the level table is not indexed for it.
        if (ChangeType == BuffModifyType.ResetToInit)
        {
            return;
        }

        var level = Level;
        if (level > _values.Length)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("TimeOffsetBuff {0}, No value for level {1}", Id, Level));
            }
            // Clamps instead of zeroing: with 3 entries, Level 5 uses _values[2].
            level = _values.Length;
        }

        _timeOffset = _values[level - 1];
    }

    protected override void OnEnable()
    {
       
        var isDebar = _target.Actor.SpecialState.IsDebar;
        if (isDebar)
        {
            if(Global.DEBUG)
            {
                Debug.Log(string.Format("{0}被灵魂禁锢 无法触发buff:{1}",TargetCharName, Id));
            }
            return;
        }

        var buff = _target.GetBuff(BuffType.FadeToBlackBuff);
        if (buff!=null)
        {
            var leftTime = buff.LeftTime;
            if (ChangeType == BuffModifyType.Add)
            {
                // Example: 8 s left and an offset of 3 give 11 s.
                buff.ResetLeftTime(_timeOffset+leftTime);
                if (Global.DEBUG)
                {
                    Debug.Log(string.Format("{0}增加存活时间（原始:{1},增加{2}s,当前:{3}s) time:{4}",TargetCharName,leftTime,_timeOffset, buff.LeftTime, Singleton<TimeManager>.Instance.SystemTimeInt));
                }
            }
            else if (ChangeType == BuffModifyType.Reset)
            {
                // Reset ignores the remaining time: 8 s left with an offset of 5 becomes 5 s, even
                // though that is shorter.
                buff.ResetLeftTime(_timeOffset);
                if (Global.DEBUG)
                {
                    Debug.Log(string.Format("{0}重置存活时间（原始:{1},当前:{2}s) time:{3}",TargetCharName,leftTime, buff.LeftTime,Singleton<TimeManager>.Instance.SystemTimeInt));
                }
            }
            else if (ChangeType == BuffModifyType.ResetToInit)
            {
                // Passes LeftTime back unchanged, so any effect here comes from ResetLeftTime
                // itself.
                buff.ResetLeftTime(buff.LeftTime);
                if (Global.DEBUG)
                {
                    Debug.Log(string.Format("{0}重置存活时间（原始:{1},当前:{2}s) time:{3}",TargetCharName,leftTime, buff.LeftTime,Singleton<TimeManager>.Instance.SystemTimeInt));
                }
            }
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
