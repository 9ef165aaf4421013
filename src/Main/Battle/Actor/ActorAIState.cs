using UnityEngine;

/// <summary>
/// 角色 AI：按 AI 类型启用对应的自动战斗状态机(AutoAttackBasicFSM 等)，其余的停用。
/// </summary>
public class ActorAIState : MonoBehaviour
{
    private static readonly string[] AI_FSM_NAMES = new string[]
    {
        Global.AUTO_ATTACK_BASIC_FSM,
        Global.AUTO_ATTACK_NORMAL_FSM,
        Global.AUTO_ATTACK_ADVANCED_FSM,
    };

    public void Init(ActorAIType aiType)
    {
        for (int i = 0; i < AI_FSM_NAMES.Length; ++i)
        {
            PlayMakerFSM fsm = ActionUtils.GetGameObjectFsm(gameObject, AI_FSM_NAMES[i]);
            if (fsm != null)
            {
                fsm.enabled = i == (int)aiType;
            }
        }
    }
}
