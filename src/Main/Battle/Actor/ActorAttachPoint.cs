/*
 * Positions an actor by its foot point and computes where attached followers go. Offsets come from
 * followPoint or knifePoint relative to baseTransform and are mirrored in x when facing left. A
 * missing transform falls back to a zero offset or the actor's own position.
 */
using UnityEngine;

/// <summary>
/// 角色挂点：baseTransform 为角色脚下的基点；followPoint / knifePoint 为仆从、匕首相对基点的位置
/// (按面朝右摆放，面朝左时水平镜像)。
/// </summary>
public class ActorAttachPoint : MonoBehaviour
{
    public Transform baseTransform;
    public Transform followPoint;
    public Transform knifePoint;

    public Transform BaseTransform
    {
        get { return baseTransform; }
    }

    /// <summary>移动角色，使基点落在 position 上</summary>
    public void FixPosition(Vector3 position)
    {
        if (baseTransform == null)
        {
            transform.position = position;
            return;
        }
        // Shifts the whole object by the gap between the target and the base. For example, base at
        // (2,0) with target (5,1) moves the object by (3,1).
        transform.position += position - baseTransform.position;
    }

    /// <summary>
    /// 跟随物的目标位置：isLocal 时返回相对基点的偏移，否则返回世界坐标。
    /// </summary>
    public Vector3 GetFollowPos(ActorFollowType type, bool isFaceRight, bool isLocal = false)
    {
        Transform point = type == ActorFollowType.Knife ? knifePoint : followPoint;
        Vector3 offset = Vector3.zero;
        if (point != null)
        {
            // The offset is the difference of the two local positions. For example, point (1,2)
            // and base (0,0) give (1,2), which becomes (-1,2) when facing left.
            offset = point.localPosition - (baseTransform != null ? baseTransform.localPosition : Vector3.zero);
        }
        offset.x = isFaceRight ? offset.x : -offset.x;
        if (isLocal)
        {
            return offset;
        }
        Vector3 basePosition = baseTransform != null ? baseTransform.position : transform.position;
        return basePosition + offset;
    }
}
