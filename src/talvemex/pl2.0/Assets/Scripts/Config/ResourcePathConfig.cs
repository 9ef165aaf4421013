/*
 * Maps resource names to a path and an asset bundle name, and maps actor names to the prefab,
 * missile, effect and shared-resource lists they use. Both lookups sit in the nested PathConfig,
 * reached through Path. Each lookup builds its dictionary from the serialized list on the first
 * call, then answers misses with an empty value instead of null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 资源路径配置：每个资源名所在的路径和资源包(AssetBundle)名，以及角色资源的组成。
/// ConfigManager.Preload 时加载。
/// </summary>
public class ResourcePathConfig : ScriptableObject
{
    [Serializable]
    public struct ResourcePath
    {
        public string name;
        public string path;
        public string assetBundleName;
    }

    [Serializable]
    public class ActorResourceConfig
    {
        public string name = string.Empty;
        public string soundGroupPrefab = string.Empty;
        public float unloadDelay;
        public PrefabPriority prefabPriority;
        public List<string> prefabList = new List<string>();
        public List<string> missileList = new List<string>();
        public List<string> fxList = new List<string>();
        public List<ActorSharedResource> sharedResourceList = new List<ActorSharedResource>();

        /// <summary>
        /// Serialized data may leave the field null; the getter turns that into an empty string.
        /// </summary>
        public string SoundGroupPrefab { get { return soundGroupPrefab ?? string.Empty; } }
        public float UnloadDelay { get { return unloadDelay; } }
        public List<string> PrefabList { get { return prefabList; } }
        public List<string> MissileList { get { return missileList; } }
        public List<string> FxList { get { return fxList; } }
        public List<ActorSharedResource> SharedResourceList { get { return sharedResourceList; } }
    }

    [Serializable]
    public class PathConfig
    {
        public List<ResourcePath> resourcePathList = new List<ResourcePath>();
        public List<ActorResourceConfig> actorResourceList = new List<ActorResourceConfig>();

        /// <summary>
        /// Built lazily on the first lookup and never rebuilt, so entries added to the lists after
        /// that are not found.
        /// </summary>
        private Dictionary<string, ResourcePath> _resourcePathDict;
        private Dictionary<string, ActorResourceConfig> _actorResourceDict;

        /// <summary>
        /// Returned for every miss; being a struct, callers get a copy and cannot alter the shared
        /// value.
        /// </summary>
        private static readonly ResourcePath EMPTY_RESOURCE_PATH = new ResourcePath
        {
            name = string.Empty,
            path = string.Empty,
            assetBundleName = string.Empty,
        };

        /// <summary>找不到时返回 name 为空串的 ResourcePath</summary>
        public ResourcePath FindResourcePath(string name)
        {
            if (_resourcePathDict == null)
            {
                _resourcePathDict = new Dictionary<string, ResourcePath>();
                for (int i = 0; i < resourcePathList.Count; ++i)
                {
                    // A repeated name keeps the last entry; a null name in the list makes the
                    // dictionary indexer throw ArgumentNullException.
                    _resourcePathDict[resourcePathList[i].name] = resourcePathList[i];
                }
            }

            ResourcePath resourcePath;
            // Null or empty names go straight to the empty result, so an entry whose name is empty
            // can never be found.
            if (string.IsNullOrEmpty(name) || !_resourcePathDict.TryGetValue(name, out resourcePath))
            {
                return EMPTY_RESOURCE_PATH;
            }
            return resourcePath;
        }

        /// <summary>资源的路径，找不到时返回空串</summary>
        public string FindPath(string name)
        {
            ResourcePath resourcePath = FindResourcePath(name);
            // An empty name marks the not-found result, because a found entry always has a
            // non-empty name.
            if (string.IsNullOrEmpty(resourcePath.name))
            {
                return string.Empty;
            }
            return resourcePath.path ?? string.Empty;
        }

        /// <summary>角色资源配置，找不到时返回一个空配置</summary>
        public ActorResourceConfig GetActorResourceConfig(string actorName)
        {
            if (_actorResourceDict == null)
            {
                _actorResourceDict = new Dictionary<string, ActorResourceConfig>();
                for (int i = 0; i < actorResourceList.Count; ++i)
                {
                    _actorResourceDict[actorResourceList[i].name] = actorResourceList[i];
                }
            }

            ActorResourceConfig config;
            if (string.IsNullOrEmpty(actorName) || !_actorResourceDict.TryGetValue(actorName, out config))
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("Failed to find actor resource config: {0}", actorName));
                }
                // A fresh config is made on every miss and not cached, so each call for an unknown
                // actor allocates and logs again, and changes to it are lost.
                config = new ActorResourceConfig { name = actorName };
            }
            return config;
        }
    }

    [SerializeField]
    private PathConfig _path = new PathConfig();

    public PathConfig Path
    {
        get { return _path; }
    }
}
