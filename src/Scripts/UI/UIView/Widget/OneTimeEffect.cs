/*
 * Spawns an effect through EffectManager at this node, either at once or after spawnDelay seconds
 * of unscaled time. _delayEvent marks a scheduled spawn and _effect marks a spawned one, and
 * PlayEffect refuses to start while either is set. StopEffect, which also runs on disable, cancels
 * the timer, asks the manager to stop the effect and clears both fields.
 */
using UnityEngine;

/// <summary>
/// 界面上播放一次的特效：延迟 spawnDelay 秒后在本节点下生成特效预制体 effectPrefab(ForcePlayEffectEx 可换别的特效)。
/// PlayEffect 在特效正在播放时不重复播放；ForcePlayEffect 停掉当前的重新播放；StopEffect 停止并取消未到时的播放。
/// </summary>
public class OneTimeEffect : MonoBehaviour
{
    public string effectPrefab;
    public float spawnDelay;

    private Transform _effect;
    private string _pendingEffect;
    private TimerEvent _delayEvent;

    public void PlayEffect()
    {
        // Also blocks repeat calls during the delay, so timers never stack.
        if (_effect != null || _delayEvent != null)
        {
            return;
        }
        Play(effectPrefab);
    }

    public void ForcePlayEffect()
    {
        ForcePlayEffectEx(effectPrefab);
    }

    public void ForcePlayEffectEx(string effectName)
    {
        StopEffect();
        Play(effectName);
    }

    public void StopEffect()
    {
        if (_delayEvent != null)
        {
            _delayEvent.Cancel();
            _delayEvent = null;
        }
        if (_effect != null)
        {
            var effectMgr = Singleton<EffectManager>.Instance;
            if (effectMgr != null)
            {
                effectMgr.StopEffect(_effect);
            }
        }
        _effect = null;
    }

    void OnDisable()
    {
        StopEffect();
    }

    private void Play(string effectName)
    {
        // A null or empty name is ignored, so ForcePlayEffectEx("") only stops the current effect.
        if (string.IsNullOrEmpty(effectName))
        {
            return;
        }
        _pendingEffect = effectName;
        if (spawnDelay > 0.0f)
        {
            _delayEvent = Singleton<TimerEventMgr>.Instance.Add(spawnDelay, SpawnEffect, TimeType.Unscaled);
        }
        else
        {
            SpawnEffect();
        }
    }

    private void SpawnEffect()
    {
        // Cleared first because the timer has already fired, so a later StopEffect has nothing to
        // cancel.
        _delayEvent = null;
        Transform cachedTransform = transform;
        _effect = Singleton<EffectManager>.Instance.PlayEffect(_pendingEffect, cachedTransform.position, cachedTransform.rotation, cachedTransform);
    }
}
