/*
 * Counts overlapping control and buff effects: each Set call with true increments its counter and
 * with false decrements it, never below zero. An effect therefore stays active until every source
 * has released it. Stun, hold and freeze queries return false while paused, but their counts keep
 * changing and take effect again after unpausing. Debar, fixed and negative-buff queries ignore
 * the pause. Immunity is decided by asking every CanImmubuff subscriber.
 */
using System;
using UnityEngine;

/// <summary>
/// 角色的特殊状态：眩晕、束缚、禁锢、灵魂禁锢(Debar)、属性固定、免疫负面 buff、控制免疫等。
/// 状态可由多个 buff 叠加，按计数记录，经 ActorStateProxy 设置；角色死亡时暂停(SetPause)后不再受控制。
/// </summary>
public class ActorSpecialState : MonoBehaviour
{
    /// <summary>询问是否免疫某个控制 buff(参数为 buff id)，任一回答 true 即免疫</summary>
    public event Func<int, bool> CanImmubuff;

    private Rigidbody2D _rigidbody;
    /// <summary>
    /// The pause flag only affects IsStun, IsTrapped and IsFreeze.
    /// </summary>
    private bool _isPause;

    private int _stunCount;
    private int _holdCount;
    private int _freezeCount;
    private int _debarCount;
    private int _fixedCount;
    private int _negativeBuffEnableCount;

    void Awake()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
    }

    #region Control 控制
    /// <summary>眩晕中</summary>
    public bool IsStun
    {
        get { return !_isPause && _stunCount > 0; }
    }

    /// <summary>被束缚或禁锢(不能移动、不能防御)</summary>
    public bool IsTrapped
    {
        // Trapped covers both hold and freeze, so a frozen actor is also trapped.
        get { return !_isPause && (_holdCount > 0 || _freezeCount > 0); }
    }

    /// <summary>被禁锢(不能行动)</summary>
    public bool IsFreeze
    {
        get { return !_isPause && _freezeCount > 0; }
    }

    public void SetStun(bool isStun)
    {
        _stunCount = UpdateCount(_stunCount, isStun);
    }

    public void SetHold(bool isHold)
    {
        _holdCount = UpdateCount(_holdCount, isHold);
    }

    public void SetFreeze(bool isFreeze)
    {
        _freezeCount = UpdateCount(_freezeCount, isFreeze);
    }

    public bool IsImmuneControl(int buffId)
    {
        if (CanImmubuff == null)
        {
            return false;
        }
        // Each subscriber is called separately because invoking a multicast Func directly returns
        // only the last result. The loop stops at the first true.
        foreach (Func<int, bool> canImmune in CanImmubuff.GetInvocationList())
        {
            if (canImmune(buffId))
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region Buff 相关
    /// <summary>灵魂禁锢中(灵骸被禁锢)</summary>
    public bool IsDebar
    {
        get { return _debarCount > 0; }
    }

    /// <summary>属性被固定(不受属性变化 buff 影响)</summary>
    public bool IsFixed
    {
        get { return _fixedCount > 0; }
    }

    /// <summary>免疫负面 buff 中(负面 buff 无法生效)</summary>
    public bool IsNegativeBuffEnable
    {
        get { return _negativeBuffEnableCount > 0; }
    }

    /// <summary>禁止重置属性</summary>
    public bool IsFobidResetAttribute { get; set; }

    /// <summary>受伤转为回血(受到的伤害不扣血)</summary>
    public bool IsEnbaleHurtRecoverHp { get; private set; }

    public void SetDebar(bool isDebar)
    {
        _debarCount = UpdateCount(_debarCount, isDebar);
    }

    public void SetFixed(bool isFixed)
    {
        _fixedCount = UpdateCount(_fixedCount, isFixed);
    }

    public void SetNegativeBuffEnable(bool isEnable)
    {
        _negativeBuffEnableCount = UpdateCount(_negativeBuffEnableCount, isEnable);
    }
    #endregion

    #region Time, Physics
    /// <summary>全局时停时本角色照常行动(发起时停的角色)</summary>
    public bool IgnoreGlobalTimeStop { get; set; }

    /// <summary>暂停特殊状态(角色死亡时)：控制状态不再生效</summary>
    public void SetPause(bool isPause)
    {
        _isPause = isPause;
    }

    /// <summary>设置重力缩放(强制倒地时加大重力，使角色立即落地)</summary>
    public void SetGravityScale(float scale)
    {
        // Looks up the Rigidbody2D again if Awake found none. Without one, the call does nothing.
        if (_rigidbody == null)
        {
            _rigidbody = GetComponent<Rigidbody2D>();
            if (_rigidbody == null)
            {
                return;
            }
        }
        _rigidbody.gravityScale = scale;
    }
    #endregion

    private static int UpdateCount(int count, bool isAdd)
    {
        // Count 2 becomes 3 on true and 1 on false. A false at 0 stays 0, so an extra release
        // cannot leave a negative count that would swallow a later add.
        return isAdd ? count + 1 : Mathf.Max(0, count - 1);
    }
}
