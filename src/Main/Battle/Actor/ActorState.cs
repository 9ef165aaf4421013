/*
 * Gives every on-stage actor a shared base in which Orienter and AttachPoint run a fresh
 * GetComponent lookup on each read. Effect requests and follow positions fall back quietly when
 * those components are missing.
 */
using UnityEngine;

/// <summary>
/// 场上角色的公共基类(战斗角色、主场景简化角色、跟随物)：朝向、挂点、附加特效与跟随位置。
/// 默认取自身上的 ActorOrienter / ActorAttachPoint / ActorEffectLite 组件，子类可缓存后重写。
/// </summary>
public class ActorState : MonoBehaviour
{
    public virtual ActorOrienter Orienter
    {
        get { return GetComponent<ActorOrienter>(); }
    }

    public virtual ActorAttachPoint AttachPoint
    {
        get { return GetComponent<ActorAttachPoint>(); }
    }

    /// <summary>挂到角色身上的渲染器加入(isAdd)或移出角色的管理；基类不管理挂接的渲染器</summary>
    public virtual void UpdateRenderer(SpriteRenderer render, bool isAdd)
    {
    }

    /// <summary>按特效 id 挂上或移除角色附加特效</summary>
    public virtual void UpdateActorEffect(int fxId, ActorEffectUpdateMode mode, int sortingOrder = 0, string sortingLayerName = "EffectFront")
    {
        var effectLite = GetComponent<ActorEffectLite>();
        // Without an ActorEffectLite on the same object the request is dropped; the warning
        // appears only in debug builds.
        if (effectLite == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("{0}: ActorEffectLite not bind!", gameObject.name));
            }
            return;
        }
        effectLite.UpdateActorEffect(fxId, mode, sortingOrder, sortingLayerName);
    }

    /// <summary>跟随物(仆从、匕首)应处的世界坐标</summary>
    public virtual Vector3 GetFollowPos(ActorFollowType type, bool isFaceRight)
    {
        var attachPoint = AttachPoint;
        if (attachPoint == null)
        {
            // With no attach point, followers sit on the actor's own position, so type and
            // isFaceRight make no difference.
            return transform.position;
        }
        return attachPoint.GetFollowPos(type, isFaceRight);
    }
}
