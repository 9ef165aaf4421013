/*
 * Keeps a static registry of active components so GetResource can map a ResourceType and an id to
 * a Config holding an actor prefab string. Components join the registry on deserialization and
 * OnEnable and leave it on OnDisable and OnDestroy; because the class also runs in edit mode, the
 * registry is kept in the editor too. Lookups are linear scans, first across components by type,
 * then within one component's array by id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[ExecuteInEditMode]
public class ActorSpecialConfig : MonoBehaviour, ISerializationCallbackReceiver {

    [Serializable]
    public struct Config {
        public Config(int id, string actorPrefab) {
            this.id = id;
            this.actorPrefab = actorPrefab;
        }
       
        public int id;
        public string actorPrefab;
    }

    public enum ResourceType : int {
        Escor,
        Knife,
        pig,
        IchigoTrialBall,
        title,
    }

    #region static
    private static List<ActorSpecialConfig> _configList = new List<ActorSpecialConfig>();

    public static List<ActorSpecialConfig> ConfigList {
        get {
            return _configList;
        }
    }

    /// <summary>
    /// Only the first registered component with a matching type is searched; if it lacks the id,
    /// the result is default(Config), with id 0 and a null actorPrefab, even when a later component
    /// of the same type has that id.
    /// </summary>
    public static Config GetResource(ResourceType type, int resourceId) {

        for (int index = 0; index < _configList.Count; index++) {
            ActorSpecialConfig config = _configList[index];
            if (config.type == type) {
                return config.GetConfig(resourceId);
            }
        }

        if (Global.DEBUG) {
            Debug.LogWarning(string.Format("Failed to find ActorSpecialConfig type:{0}", type));
        }

        return default(Config);
    }
    #endregion static

    public ResourceType type;
    public Config[] configList;

    public Config GetConfig(int id) {

        for (int index = 0; index < configList.Length; index++) {
            Config config = configList[index];
            if (config.id == id) {
                return config;
            }
        }

        if (Global.DEBUG) {
            Debug.LogWarning(string.Format("Can't find ActorSpecialConfig type:{0}, id:{1}", type, id));
        }
        return default(Config);
    }

    #region  ISerializationCallbackReceiver
    public void OnAfterDeserialize() {
        _configList.Add(this);
    }
    public void OnBeforeSerialize() {
    }
    #endregion

    void OnDestroy() {
        _configList.Remove(this);
    }

    void OnEnable() {
        if (!_configList.Contains(this)) {
            _configList.Add(this);
        }
    }

    void OnDisable() {
        _configList.Remove(this);
    }
}
