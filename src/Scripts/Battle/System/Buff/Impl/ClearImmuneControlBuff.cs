/*
 * Blocks control buffs while enabled by hooking CanImmubuff onto the owner's SpecialState; it is
 * called with a buff id and blocks HoldBuff, FreezeBuff, StunBuff or SlowDownBuff templates whose
 * bit is set in ImmuneType. The first block triggers the buff: its duration is cut to _delayDie,
 * the UI and the owner are notified, and with IsOnlyOnce the same buff on living teammates is
 * triggered too. After triggering, OnTick removes the buff once _delayTimer runs out, or on the
 * next tick when the trigger came from a teammate through SetTriger.
 */
using UnityEngine;
using System.Collections.Generic;
public class ClearImmuneControlBuff : Buff
{
    /// <summary>
    /// Bit values for ImmuneType. For example, ImmuneType 5 (Hold | Stun) blocks HoldBuff and
    /// StunBuff but not FreezeBuff or SlowDownBuff, until the buff triggers.
    /// </summary>
    public enum ImmuneControlState
    {
        Hold = 1 << 0,
        Freeze = 1 << 1,
        Stun = 1 << 2,
        SlowDown = 1 << 3,
    }

    private int _immuneType;
    /// <summary>
    /// Set on the first trigger, either by this buff's own check or through SetTriger from a
    /// teammate's copy. Once set, CanImmubuff blocks all four control types whatever ImmuneType
    /// holds.
    /// </summary>
    private bool _isTriger;
    /// <summary>
    /// True when the trigger came through SetTriger, which makes OnTick remove the buff at once
    /// instead of waiting out _delayDie.
    /// </summary>
    private bool _isOutChange;

    private float _delayDie;
    private float _delayTimer;
    public bool IsOnlyOnce;

    public ClearImmuneControlBuff() { }
    public ClearImmuneControlBuff( int id, float[] duration, int descId, int fxId, int flag, int immuneType, bool isOnlyOnce, float delayDie)
        : base(id, duration, descId, fxId, flag)
    {
        _immuneType = immuneType;
        IsOnlyOnce = isOnlyOnce;
        _delayDie = delayDie;
    }

    public float DealyDie
    {
        get { return _delayDie; }
        set { _delayDie = value; }
    }

    public int ImmuneType
    {
        get { return _immuneType; }
        set { _immuneType = value; }
    }

    public void Init(int id, float[] duration, int descId, int fxId, int flag, int immuneType, bool isOnlyOnce, float delayDie)
    {
        base.Init(id, duration, descId, fxId, flag);
        _isTriger = false;
        _isOutChange = true;
        _immuneType = immuneType;
        IsOnlyOnce = isOnlyOnce;
        _delayDie = delayDie;
    }

    public override Buff DeepClone()
    {
        return new ClearImmuneControlBuff(Id, Duration, DescId, FxId, Flag, _immuneType, IsOnlyOnce, _delayDie);
    }

    public override void DeepClone(Buff buff)
    {
        ClearImmuneControlBuff target = buff as ClearImmuneControlBuff;
        target.Init(Id, Duration, DescId, FxId, Flag, _immuneType, IsOnlyOnce, _delayDie);
    }

    protected override void OnInit()
    {
    }

    protected override void OnEnable()
    {
        _target.Actor.SpecialState.CanImmubuff += CanImmubuff;
        // Restarts the removal countdown each time the buff is enabled.
        _delayTimer = _delayDie;
    }

    private bool CanImmubuff(int id)
    {
        bool result = false;
        Buff buff = Singleton<BuffManager>.Instance.GetTemplate(id);
        if (buff == null)
            return false;
        System.Type buffType = buff.GetType();   
        if(buffType == typeof(HoldBuff))
            result = ((ImmuneType & (int)ImmuneControlState.Hold) != 0 || _isTriger); //束缚
        else if (buffType == typeof(FreezeBuff))
            result = ((ImmuneType & (int)ImmuneControlState.Freeze) != 0 || _isTriger); // 禁锢
        else if (buffType == typeof(StunBuff))
            result = ((ImmuneType & (int)ImmuneControlState.Stun) != 0 || _isTriger);//眩晕
        else if (buffType == typeof(SlowDownBuff))
            result = ((ImmuneType & (int)ImmuneControlState.SlowDown) != 0 || _isTriger);//减速

        // Only the first blocked control buff runs this block; later checks just return the
        // result.
        if (!_isTriger && result)
        {
            _isTriger = true;
            // Duration becomes a single entry of _delayDie and the time left is reset to it. For
            // example, with _delayDie 3 the buff shows 3 seconds left from the moment it fires.
            float[] durationList = { _delayDie };
            Duration = durationList;
            DurationLeft = _delayDie;
            _isOutChange = false;

            Buff find = _target.FindBuff(Id);
            if (find != null)
            {
                //通知UI刷新
                _target.OnBuffChanged(find, BuffUpdateType.Triger);
            }

            //如果是只能触发一次的灵络，关闭其它在场玩家的对应灵络
            if (IsOnlyOnce)
            {
                // Covers actors in the owner's camp, skipping the owner and the dead. Each
                // remaining copy of this buff id is set triggered, so it drops on its next tick.
                List<ActorBasicState> list = Singleton<LevelManager>.Instance.GetActorList(_target.Camp);
                if (_target.Camp == Camp.Self)
                    Singleton<LevelManager>.Instance.IsLingluoUsed = true;

                for (int i = 0; i < list.Count; i++)
                {
                    ActorBasicState actor = list[i];
                    if (actor.Id == _target.Actor.Id || !actor.IsAlive ) continue;

                    Buff find_1 = actor.Attack.FindBuff(Id);
                    if (find_1 != null)
                    {
                        ClearImmuneControlBuff buff_1 = find_1 as ClearImmuneControlBuff;
                        buff_1.SetTriger();
                    }
                }
            }

            // The id passed on is the blocked control buff's id, not this buff's.
            _target.Actor.OnTriggerLingLuoBuff(id, _delayDie);

        }
        return result;
    }

    protected override void OnReset() {
    }

    public void SetTriger()
    {
        if (!_isTriger)
        {
            _isTriger = true;
            _isOutChange = true;

        }
    }

    protected override void OnDisable()
    {
        // Must mirror OnEnable so the handler does not stay on SpecialState after the buff ends.
        _target.Actor.SpecialState.CanImmubuff -= CanImmubuff;
        _delayTimer = _delayDie;
    }

    protected override void OnTick( float delta )
    {
        if (_isTriger)
        {
            // The || short-circuits, so the countdown only advances while _isOutChange is false.
            // For example, _delayDie 1.5 with 0.5-second ticks removes the buff on the third tick.
            if (_isOutChange || isDie(delta))
            {
                _target.RemoveBuff(Id);
            }
        }

    }

    private bool isDie(float delta)
    {
       return (_delayTimer -= delta) <= 0.0f;
    }

    public override bool IsOverlapped {
        get { return false; }
    }

    public override string GetDesc( int level ) {
        return string.Format(LanUtil.GetLanStr(DescId));
    }
}
