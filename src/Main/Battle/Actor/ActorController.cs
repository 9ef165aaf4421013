/*
 * CastSkill proceeds only when the actor is not resting and the skill bit is allowed and not
 * forbidden. The actor must also be alive, not stunned or frozen, and accepted by its attack state
 * for this skill. Only then does it turn the actor and call ActorAttackState.CastSkill.
 */
using UnityEngine;

/// <summary>
/// 角色操控：操作模式(手势/手动)、允许与禁止的动作(按位)、休息状态；释放技能时先转向再交给 ActorAttackState。
/// 动作位中 SKILL_ACTION 为释放技能，预览角色只允许这一项。主场景的简化角色没有战斗状态，只记操作模式。
/// </summary>
public class ActorController : MonoBehaviour
{
    private const int SKILL_ACTION = 1 << 8;
    /// <summary>
    /// ~0 sets every bit, so all actions are allowed by default.
    /// </summary>
    private const int ALL_ACTIONS = ~0;

    private ActorBasicState _actor;
    private ControllMode _controllMode = ControllMode.Manual;
    private int _allowedActions = ALL_ACTIONS;
    private int _forbidenActions;
    private bool _isRest;

    void Awake()
    {
        _actor = GetComponent<ActorBasicState>();
    }

    public ControllMode ControllMode
    {
        get { return _controllMode; }
        set { _controllMode = value; }
    }

    /// <summary>只允许 actions 中的动作</summary>
    public void SetAllowedActions(int actions)
    {
        // Replaces the mask instead of adding to it; 0 blocks every action.
        _allowedActions = actions;
    }

    /// <summary>禁止 actions 中的动作(0 为不禁止)</summary>
    public void SetForbidenActions(int actions)
    {
        _forbidenActions = actions;
    }

    /// <summary>休息状态下不响应操作</summary>
    public void SetRestState(bool isRest)
    {
        _isRest = isRest;
    }

    private bool IsActionEnabled(int action)
    {
        // Both masks must agree. Allowed SKILL_ACTION with forbidden 0 lets skills through, while
        // forbidden SKILL_ACTION blocks them whatever the allowed mask holds.
        return (_allowedActions & action) != 0 && (_forbidenActions & action) == 0;
    }

    public void CastSkill(int skillId, Orientation orientation)
    {
        if (_isRest || !IsActionEnabled(SKILL_ACTION))
        {
            return;
        }
        if (_actor == null)
        {
            // Re-fetches when Awake found no ActorBasicState or has not run yet.
            _actor = GetComponent<ActorBasicState>();
        }
        if (_actor == null || !_actor.IsAlive)
        {
            return;
        }
        var specialState = _actor.SpecialState;
        if (specialState != null && (specialState.IsStun || specialState.IsFreeze))
        {
            return;
        }
        var attack = _actor.Attack;
        if (attack == null || !attack.CanCastSkill(skillId))
        {
            return;
        }
        var orienter = _actor.Orienter;
        if (orienter != null && orientation != Orientation.None)
        {
            // Orientation.None leaves the current facing unchanged.
            orienter.IsFacingRight = orientation == Orientation.Right;
        }
        attack.CastSkill(skillId);
    }
}
