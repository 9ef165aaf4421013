/*
 * Tracks one spawned effect per effect id in _effectDict. Adding plays the configured prefab
 * through EffectManager as a child at the actor's position and rotation, then forces its renderers
 * onto the given sorting layer and order. Removing drops the entry and stops the effect. Any mode
 * other than Add is handled as a removal.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色附加特效(灵魂压制皮肤等)：按特效 id 从 ActorAttachEffectConfig 取特效预制体，挂在角色身上播放，
/// 同一 id 只挂一个；移除时停止特效。
/// </summary>
public class ActorEffectLite : MonoBehaviour
{
    private Dictionary<int, Transform> _effectDict = new Dictionary<int, Transform>();

    public void UpdateActorEffect(int fxId, ActorEffectUpdateMode mode, int sortingOrder, string sortingLayerName)
    {
        if (mode == ActorEffectUpdateMode.Add)
        {
            AddEffect(fxId, sortingOrder, sortingLayerName);
        }
        else
        {
            RemoveEffect(fxId);
        }
    }

    private void AddEffect(int fxId, int sortingOrder, string sortingLayerName)
    {
        // Ids of 0 or below and ids already present are ignored, so repeated adds never stack two
        // copies.
        if (fxId <= 0 || _effectDict.ContainsKey(fxId))
        {
            return;
        }
        var config = Singleton<ActorAttachEffectConfig>.Instance.GetConfig(fxId);
        if (config == null)
        {
            return;
        }
        Transform cachedTransform = transform;
        Transform effect = Singleton<EffectManager>.Instance.PlayEffect(config.fxPrefab, cachedTransform.position, cachedTransform.rotation, cachedTransform);
        if (effect == null)
        {
            return;
        }
        var renderers = effect.GetComponentsInChildren<Renderer>(true);
        // Passing true includes inactive renderers, so parts that switch on later also use the
        // given sorting.
        for (int i = 0; i < renderers.Length; ++i)
        {
            renderers[i].sortingLayerName = sortingLayerName;
            renderers[i].sortingOrder = sortingOrder;
        }
        // The id is recorded only after a successful play, so a failed add can be retried with the
        // same id.
        _effectDict.Add(fxId, effect);
    }

    private void RemoveEffect(int fxId)
    {
        Transform effect;
        if (!_effectDict.TryGetValue(fxId, out effect))
        {
            return;
        }
        // The entry is removed before stopping, so even a missing or destroyed effect clears its
        // id.
        _effectDict.Remove(fxId);
        var effectMgr = Singleton<EffectManager>.Instance;
        if (effectMgr != null && effect != null)
        {
            effectMgr.StopEffect(effect);
        }
    }
}
