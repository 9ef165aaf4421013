/// <summary>
/// 一个角色在本场战斗中的统计：造成的伤害(命中目标时目标受到的伤害)、其中的灵压伤害，
/// 自己受到的灵压伤害(也计入总数，结算时从总数中扣除)，以及存活时间(出生到濒死，仍存活时到现在)。
/// </summary>
public class ActorStatistics
{
    private ActorBasicState _actor;
    private float _totalDamage;
    private float _soulPressDamageToSelf;
    private float _soulPressDamageToOpponent;
    private float _spawnTime;
    /// <summary>
    /// -1 means "not dying yet"; until OnDying stores a time, LiveTime measures up to the current
    /// fixed time.
    /// </summary>
    private float _dyingTime = -1f;

    public ActorStatistics(ActorBasicState actor)
    {
        _actor = actor;
        // The spawn time is taken when the record is created, not from the actor itself.
        _spawnTime = TimeManager.Instance.FixedTime;
        _actor.Attack.OnHitEvent += OnHit;
        _actor.OnHealthChangedEvent += OnHealthChanged;
        _actor.OnDyingEvent += OnDying;
    }

    public ActorBasicState Actor
    {
        get { return _actor; }
    }

    public float TotalDamage
    {
        get { return _totalDamage; }
    }

    public float SoulPressDamageToSelf
    {
        get { return _soulPressDamageToSelf; }
    }

    public float SoulPressDamageToOpponent
    {
        get { return _soulPressDamageToOpponent; }
    }

    public float LiveTime
    {
        // Example: spawned at 10 and dying at 25 gives 15; spawned at 10 and still alive at 40
        // gives 30.
        get { return (_dyingTime >= 0f ? _dyingTime : TimeManager.Instance.FixedTime) - _spawnTime; }
    }

    /// <summary>战斗统计结束，不再记录</summary>
    public void Release()
    {
        // Release only unhooks the handlers; the totals stay readable for the result screen.
        if (_actor == null)
        {
            return;
        }
        _actor.Attack.OnHitEvent -= OnHit;
        _actor.OnHealthChangedEvent -= OnHealthChanged;
        _actor.OnDyingEvent -= OnDying;
    }

    private void OnHit(BaseAttackState attack, HitType hitType)
    {
        ActorAttackState sufferer = attack.Sufferer as ActorAttackState;
        if (sufferer == null || sufferer.Actor == null)
        {
            return;
        }
        // Adds what the target's LastInjury and LastSoulPressInjury hold for this hit; a sufferer
        // that is not an ActorAttackState adds nothing.
        _totalDamage += sufferer.Actor.LastInjury;
        _soulPressDamageToOpponent += sufferer.Actor.LastSoulPressInjury;
    }

    private void OnHealthChanged(float delta, ActorBasicState.HpChangeMiscType type)
    {
        if (type == ActorBasicState.HpChangeMiscType.SoulPressHurt && delta < 0f)
        {
            // delta is negative here, so subtracting it adds the amount: a delta of -30 raises
            // both totals by 30.
            _soulPressDamageToSelf -= delta;
            _totalDamage -= delta;
        }
    }

    private void OnDying(ActorBasicState actor)
    {
        // Only the first dying time is kept, so a later dying event does not stretch LiveTime.
        if (_dyingTime < 0f)
        {
            _dyingTime = TimeManager.Instance.FixedTime;
        }
    }
}
