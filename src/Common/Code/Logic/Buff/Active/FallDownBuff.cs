/*
 * On enable, makes every living non-Skeleton actor of the target's camp that is floating fall,
 * through SetForceFallDwon; it has no tick or disable effect.
 */
using UnityEngine;

public class FallDownBuff : Buff
{

    public FallDownBuff()
    {
    }

    public FallDownBuff(int id, float[] duration, int descId, int fxId, int flag)
        : base(id, duration, descId, fxId, flag)
    {
    }

    public override Buff DeepClone()
    {
        return new FallDownBuff(Id, Duration, DescId, FxId, Flag);
    }

    public override void DeepClone(Buff buff)
    {
        FallDownBuff temp = buff as FallDownBuff;
        // The argument must be a FallDownBuff for the cast to work, and it is re-initialised in
        // place instead of being allocated.
        temp.Init(Id, Duration, DescId, FxId, Flag);
    }

    protected override void OnEnable()
    {
        if (Global.DEBUG)
        {
            Debug.Log(string.Format("{0}触发浮空到底效果", TargetCharName));
        }

        var allActor = Singleton<LevelManager>.Instance.GetActorList(_target.Camp);
        // Acts once per enable, so actors that begin floating after this loop are not touched.
        for (var i = 0; i < allActor.Count; i++)
        {
            var actor = allActor[i];
            if (actor.FormType == FormType.Skeleton || !actor.IsAlive)
            {
                continue;
            }

            if (actor.IsFloating)
            {
                actor.SetForceFallDwon();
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
