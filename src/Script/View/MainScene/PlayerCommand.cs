/*
 * Moves the object along x toward a target at runSpeed units per second when given a Run command,
 * turning it to face the way it runs. It raises PlayerCommandFinishEvent with the command type
 * once it arrives. Any other command type finishes at once. DoCommand sets the state, Update moves
 * the object each frame, and FinishCommand clears the state before notifying.
 */
using UnityEngine;

/// <summary>
/// 主场景玩家的指令：Run 让角色以 runSpeed 跑到目标横坐标(面向跑动方向)，到达后发出完成事件。
/// </summary>
public class PlayerCommand : MonoBehaviour
{
    public event Callback<PlayerCommandType> PlayerCommandFinishEvent;

    public float runSpeed = 4f;

    private PlayerCommandType _curCommand = PlayerCommandType.None;
    private float _targetX;

    public void DoCommand(PlayerCommandType type, float target)
    {
        _curCommand = type;
        _targetX = target;
        if (type != PlayerCommandType.Run)
        {
            FinishCommand();
            return;
        }
        var orienter = GetComponent<ActorOrienter>();
        // Facing is left alone when the target equals the current x, since there is no direction
        // to pick.
        if (orienter != null && target != transform.position.x)
        {
            orienter.IsFacingRight = target > transform.position.x;
        }
    }

    void Update()
    {
        if (_curCommand != PlayerCommandType.Run)
        {
            return;
        }
        Vector3 position = transform.position;
        float step = runSpeed * Time.deltaTime;
        float delta = _targetX - position.x;
        // Snaps onto the target once it is within one frame's step, so the equality check below
        // can succeed; e.g. delta 0.05 with step 0.066 lands exactly on target.
        position.x = Mathf.Abs(delta) <= step ? _targetX : position.x + (delta > 0.0f ? step : -step);
        transform.position = position;
        if (position.x == _targetX)
        {
            FinishCommand();
        }
    }

    private void FinishCommand()
    {
        PlayerCommandType type = _curCommand;
        // Cleared before the event fires, so a handler that calls DoCommand again keeps its new
        // command.
        _curCommand = PlayerCommandType.None;
        if (PlayerCommandFinishEvent != null)
        {
            PlayerCommandFinishEvent(type);
        }
    }
}
