/*
 * Caches Animator.StringToHash results for three parameters and the full-path Idle state. The
 * strings must match the controller's names exactly for these hashes to hit.
 */
using UnityEngine;

/// <summary>
/// 角色 Animator 的参数与状态名的哈希值，全部角色共用一份(ActorResourceManager.ActorAnimatorHash)。
/// </summary>
public class ActorAnimatorHash
{
    public readonly int skillAttackParamHash = Animator.StringToHash("SkillAttack");
    public readonly int skillAttackP2ParamHash = Animator.StringToHash("SkillAttackP2");
    public readonly int attackIdParamHash = Animator.StringToHash("AttackId");
    public readonly int idleStateHash = Animator.StringToHash("Base Layer.Idle");
}
