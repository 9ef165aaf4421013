/*
 * Maps prefab paths to preload counts from a serialized array, and consults an optional override
 * component first. Awake copies configList into a dictionary and drops the array. GetConfig tries
 * the override, then the dictionary, then returns empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//预加载Prefab配置
public class PrefabConfig : Singleton<PrefabConfig>
{
    [System.Serializable]
    public struct Config
    {
        public string prefab;   //资源路径包括.prefab后缀 prefab资源将从编辑器中自动获取 
        public int preloadCount; //预加载的数量
        public Config(string prefab, int preloadCount)
        {
            this.prefab = prefab;
            this.preloadCount = preloadCount;
        }
    }
    /// <summary>
    /// Returned on a miss: an empty prefab path with a count of 1; callers and GetConfig detect a
    /// miss by the empty path.
    /// </summary>
    public static readonly Config empty = new Config(string.Empty, 1);

    Dictionary<string, Config> _configDict = new Dictionary<string, Config>();
    public Config[] configList;

    private PrefabOverrideConfig _overrideConfig;
    public PrefabOverrideConfig OverrideConfig
    {
        get { return _overrideConfig; }
        set { _overrideConfig = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        // Dictionary.Add throws ArgumentException on a repeated prefab path, and the entries after
        // it are not added.
        for (int i = 0; i < configList.Length; ++i)
        {
            Config preloadCfg = configList[i];
            string prefab = preloadCfg.prefab;
            _configDict.Add(prefab, preloadCfg);
        }
        // The array is released after copying, so lookups must go through GetConfig.
        configList = null;
    }

    public Config GetConfig(string prefab)
    {
        //覆写预加载配置优先
        Config preLoadPrefabCfg;
        if (_overrideConfig != null)
        {
            preLoadPrefabCfg = _overrideConfig.GetConfig(prefab);
            // The override returns PrefabConfig.empty on a miss, so an empty path means it falls
            // through to the defaults.
            if (preLoadPrefabCfg.prefab != string.Empty)
            {
                return preLoadPrefabCfg;
            }
        }

        //查找默认预加载配置
        if (_configDict.TryGetValue(prefab, out preLoadPrefabCfg))
        {
            return preLoadPrefabCfg;
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Failed to find prefab config for: {0},rootName:{1}", prefab,this.gameObject.name));
        }
        return empty;
    }

}
