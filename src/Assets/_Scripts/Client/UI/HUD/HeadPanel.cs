/*
 * Base contract for overhead titles: SetPlayerInfo fills one and attaches it to a target, and
 * ReleaseFollowTarget detaches it.
 */
using UnityEngine;

/// <summary>
///     角色头顶标题的基类（主城与战斗场景各有一种）
/// </summary>
public abstract class HeadPanel : MonoBehaviour
{
    public abstract void SetPlayerInfo(Camp type, long playerId, CharacterSyncInfo character, int characterId, Transform target, Vector3 targetOffset, int depth);

    public abstract void ReleaseFollowTarget();
}
