/*
 * On enable, applies damage equal to the target's whole current health in a single OnDOT call,
 * passing true as the third argument where the other buffs here pass false; disable does nothing.
 */
using UnityEngine;
public class SkeletonSuddenDieBuff : Buff
{
    public SkeletonSuddenDieBuff()
    {
    }

    public SkeletonSuddenDieBuff(int id, float[] duration, int descId, int fxId, int flag)
        : base(id, duration, descId, fxId, flag)
    {
    }

    public override Buff DeepClone()
    {
        return new SkeletonSuddenDieBuff(Id, Duration, DescId, FxId, Flag);
    }

    public override void DeepClone(Buff buff)
    {
        SkeletonSuddenDieBuff temp = buff as SkeletonSuddenDieBuff;
        temp.Init(Id, Duration, DescId, FxId, Flag);
    }
    
    protected override void OnEnable()
    {
        if (Global.DEBUG)
        {
            Debug.Log(string.Format("{0}突然死亡 time:{1}",TargetCharName,Singleton<TimeManager>.Instance.SystemTimeInt));
        }

        // Health is read at enable time, so the amount equals exactly what is left at that moment.
        var leftHealth = _target.Actor.Health;
        _target.Actor.OnDOT(_caster, leftHealth, true, ActorBasicState.HpChangeMiscType.Default);
    }
    protected override void OnDisable()
    {

    }
    public override bool IsOverlapped
    {
        get { return true; }
    }
}
