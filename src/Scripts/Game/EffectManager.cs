/*
 * Maps each live effect instance to the prefab name it was spawned with. This lets one instance be
 * returned to the pool, or every instance of one name be stopped together. Entries whose Transform
 * was destroyed are pruned lazily at the start of PlayEffect and StopUIEffect.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 特效管理：按预制体名经 ActorResourceManager 从对象池(角色预生成的特效池，没有时按名字建池)生成特效实例并记录，
/// StopEffect 回收一个实例，StopUIEffect 回收某个名字的全部实例；被销毁的实例(随父节点销毁)自动去掉。
/// </summary>
public class EffectManager : Singleton<EffectManager>
{
    private Dictionary<Transform, string> _effectDict = new Dictionary<Transform, string>();
    /// <summary>
    /// Scratch list shared by StopUIEffect and RemoveDestroyedEffect. Keys are gathered here first
    /// because removing from the dictionary while enumerating it throws.
    /// </summary>
    private List<Transform> _removeList = new List<Transform>();

    public Transform PlayEffect(string name, Vector3 position, Quaternion rotation, Transform parent)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        RemoveDestroyedEffect();
        Transform effect = Singleton<ActorResourceManager>.Instance.Spawn(name, position, rotation, parent, true);
        if (effect == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Failed to play effect " + name);
            }
            return null;
        }
        // Uses the indexer, not Add, so a pooled Transform spawned again simply overwrites its old
        // entry.
        _effectDict[effect] = name;
        return effect;
    }

    public void StopEffect(Transform effect)
    {
        if (effect == null)
        {
            return;
        }
        // Only recorded effects are despawned, so stopping twice, or stopping a Transform spawned
        // elsewhere, does nothing.
        if (!_effectDict.Remove(effect))
        {
            return;
        }
        Singleton<ActorResourceManager>.Instance.Despawn(effect);
    }

    public void StopUIEffect(string name)
    {
        // Runs first so _removeList is empty before this method fills it with matching keys.
        RemoveDestroyedEffect();
        foreach (KeyValuePair<Transform, string> pair in _effectDict)
        {
            if (pair.Value == name)
            {
                _removeList.Add(pair.Key);
            }
        }
        for (int i = 0; i < _removeList.Count; ++i)
        {
            StopEffect(_removeList[i]);
        }
        _removeList.Clear();
    }

    private void RemoveDestroyedEffect()
    {
        foreach (Transform effect in _effectDict.Keys)
        {
            // Unity's overloaded == treats a destroyed object as null even though the key
            // reference is still in the dictionary.
            if (effect == null)
            {
                _removeList.Add(effect);
            }
        }
        for (int i = 0; i < _removeList.Count; ++i)
        {
            _effectDict.Remove(_removeList[i]);
        }
        _removeList.Clear();
    }
}
