/// <summary>
/// buff 改变角色状态的统一入口：控制与 buff 状态记在角色的 ActorSpecialState 上(没有时忽略，如幽灵)，
/// 加速与减速分别记录，相乘后作为角色的基础速度。
/// </summary>
public class ActorStateProxy
{
    /// <summary>
    /// The actor whose BaseSpeed and SpecialState every call here writes; it is fixed at
    /// construction.
    /// </summary>
    private readonly ActorBasicState _actor;
    /// <summary>
    /// Speed-up and slow-down are kept as separate multipliers, so a buff can replace one without
    /// undoing the other; 1 is neutral.
    /// </summary>
    private float _speedUpFactor = 1.0f;
    private float _slowDownFactor = 1.0f;

    public ActorStateProxy(ActorBasicState actor)
    {
        _actor = actor;
    }

    public void Init()
    {
        // Both factors go back to neutral and BaseSpeed is pushed to 1, so a reused proxy carries
        // nothing over.
        _speedUpFactor = 1.0f;
        _slowDownFactor = 1.0f;
        UpdateBaseSpeed();
    }

    #region Speed 速度
    public void SetSpeedUp(float factor)
    {
        // The new value replaces the old one rather than stacking: calling SetSpeedUp(1.5) twice
        // still gives 1.5.
        _speedUpFactor = factor;
        UpdateBaseSpeed();
    }

    public void SetSlowDown(float factor)
    {
        _slowDownFactor = factor;
        UpdateBaseSpeed();
    }

    private void UpdateBaseSpeed()
    {
        // Example: speed-up 1.5 with slow-down 0.6 gives BaseSpeed 0.9; setting the slow-down back
        // to 1 leaves 1.5.
        _actor.BaseSpeed = _speedUpFactor * _slowDownFactor;
    }
    #endregion

    #region SpecialState 特殊状态
    public void SetStun(bool isStun)
    {
        // Every setter reads SpecialState afresh at call time and does nothing when it is null.
        var specialState = _actor.SpecialState;
        if (specialState != null)
        {
            specialState.SetStun(isStun);
        }
    }

    public void SetHold(bool isHold)
    {
        var specialState = _actor.SpecialState;
        if (specialState != null)
        {
            specialState.SetHold(isHold);
        }
    }

    public void SetFreeze(bool isFreeze)
    {
        var specialState = _actor.SpecialState;
        if (specialState != null)
        {
            specialState.SetFreeze(isFreeze);
        }
    }

    public void SetDebar(bool isDebar)
    {
        var specialState = _actor.SpecialState;
        if (specialState != null)
        {
            specialState.SetDebar(isDebar);
        }
    }

    public void SetFixed(bool isFixed)
    {
        var specialState = _actor.SpecialState;
        if (specialState != null)
        {
            specialState.SetFixed(isFixed);
        }
    }

    public void SetNegativeBuffEnable(bool isEnable)
    {
        var specialState = _actor.SpecialState;
        if (specialState != null)
        {
            specialState.SetNegativeBuffEnable(isEnable);
        }
    }
    #endregion
}
