/*
 * Plays named effects at an actor's effect node, which Awake finds once by tag and otherwise falls
 * back to the actor's own transform; the effect type decides the position, rotation and parent.
 */
using UnityEngine;

/// <summary>
/// 角色动作特效：动画事件按名字在特效节点(Tag EffectNode，没有则为角色根节点)处播放特效，
/// 播放方式见 ActorEffectType；KeepOrientation 不随角色朝向翻转。
/// </summary>
public class ActorAttackEffect : MonoBehaviour {

    private Transform _effectNode;

    private void Awake() {
        _effectNode = ComponentUtil.FindChildWithTag(Tag.ATTACK_EFFECT_NODE, transform);
        if (_effectNode == null) {
            _effectNode = transform;
        }
    }

    public void PlayActorEffect(string name, ActorEffectType type) {
        EffectManager effectManager = Singleton<EffectManager>.Instance;
        switch (type) {
            case ActorEffectType.Followed:
                // Parenting the effect to the node makes it follow the actor.
                effectManager.PlayEffect(name, _effectNode.position, _effectNode.rotation, _effectNode);
                break;
            case ActorEffectType.Screen:
                Camera camera = Camera.main;
                // Screen effects need Camera.main; without one, the call logs a warning in debug
                // builds and plays nothing.
                if (camera == null) {
                    if (Global.DEBUG) {
                        Debug.LogWarning("No main camera for screen effect " + name);
                    }
                    return;
                }
                Transform cameraTransform = camera.transform;
                effectManager.PlayEffect(name, cameraTransform.position, cameraTransform.rotation, cameraTransform);
                break;
            default:
                // Normal and any other value play unparented, so the effect stays where it
                // spawned.
                effectManager.PlayEffect(name, _effectNode.position, _effectNode.rotation, null);
                break;
        }
    }

    public void PlayActorEffectKeepOrientation(string name) {
        // An identity rotation ignores the node's facing.
        Singleton<EffectManager>.Instance.PlayEffect(name, _effectNode.position, Quaternion.identity, null);
    }
}
