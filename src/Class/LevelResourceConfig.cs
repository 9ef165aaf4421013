/*
 * Holds a serialized list of per-scene resource entries (scene name, prefab paths to preload
 * synchronously and asynchronously, and a position offset) and looks them up by numeric id. After
 * Unity deserializes the object, it runs Awake again.
 */
using System.Collections.Generic;
using UnityEngine;

//场景相关资源配置
public class LevelResourceConfig : SceneSingleton<LevelResourceConfig>, ISerializationCallbackReceiver
{
    /// <summary>
    /// A value type, so GetLevelResource returns copies and changing a result does not alter the
    /// list.
    /// </summary>
    [System.Serializable]
    public struct LevelResource
    {
        public int id;
        public string levelName;    //场景名字
        public string preloadPrefab;    //需要预加载的前端专属资源路径
        public string asyncPreloadPrefab;   //需要异步预加载的前端专属资源路径
        public Vector3 asyncPreloadPrefabBasePos;   //预加载专属表现放置的位置偏移
        public LevelResource(int id, string levelName, string preloadPrefab, string asyncPreloadPrefab, Vector3 asyncPreloadPrefabBasePos)
        {
            this.id = id;
            this.levelName = levelName;
            this.preloadPrefab = preloadPrefab;
            this.asyncPreloadPrefab = asyncPreloadPrefab;
            this.asyncPreloadPrefabBasePos = asyncPreloadPrefabBasePos;
        }
    }

    /// <summary>
    /// Returned on a miss. Since an entry with id 0 in the list is returned before this fallback,
    /// callers should test for an empty levelName rather than id 0.
    /// </summary>
    private static readonly LevelResource emptyConfig = new LevelResource(0, string.Empty, string.Empty, string.Empty, Vector3.zero);

    public List<LevelResource> levelConfigs;

    public void OnAfterDeserialize()
    {
        this.Awake();
    }

    public void OnBeforeSerialize()
    {

    }

    /// <summary>
    /// A linear scan in which the first entry with a matching id wins when ids repeat; a miss logs
    /// only in debug builds.
    /// </summary>
    public LevelResource GetLevelResource(int id)
    {
        for (int i = 0; i < levelConfigs.Count; ++i)
        {
            LevelResource levelResourceCfg = levelConfigs[i];
            if (levelResourceCfg.id == id)
            {
                return levelResourceCfg;
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning("Failed to find level config: " + id);
        }
        return emptyConfig;
    }    
}
