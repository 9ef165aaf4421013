/*
 * Holds a level's preload prefab names and the base position. The parameterless constructor gives
 * empty names and Vector3.zero instead of nulls.
 */
using UnityEngine;

/// <summary>
/// 关卡的预加载内容：同步预加载的 Prefab，异步预加载的 Prefab 及其位置。
/// 由 LevelPreload 记到 LevelManager，重新加载同一关卡时沿用。
/// </summary>
public class LevelContext
{
    public string preloadPrefab;
    public string asyncPreloadPrefab;
    public Vector3 asyncPreloadPrefabBasePos;

    public LevelContext()
    {
        preloadPrefab = string.Empty;
        asyncPreloadPrefab = string.Empty;
        asyncPreloadPrefabBasePos = Vector3.zero;
    }

    /// <summary>
    /// Stores the arguments unchanged, so null names stay null.
    /// </summary>
    public LevelContext(string preloadPrefab, string asyncPreloadPrefab, Vector3 asyncPreloadPrefabBasePos)
    {
        this.preloadPrefab = preloadPrefab;
        this.asyncPreloadPrefab = asyncPreloadPrefab;
        this.asyncPreloadPrefabBasePos = asyncPreloadPrefabBasePos;
    }
}
