/*
 * Lookup from skin id to effect prefab name over an inspector-set list. GetConfig scans the list
 * in order, so with duplicate ids the first entry wins. A miss returns null, with a warning only
 * when Global.DEBUG is on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色附加特效配置（斩魄刀、飘带、圆盘等皮肤的特效）：皮肤 id -> 特效预制体名，在检视面板中配置。
/// </summary>
public class ActorAttachEffectConfig : Singleton<ActorAttachEffectConfig>
{
    [Serializable]
    public class Config
    {
        public int id;
        public string fxPrefab;
    }

    [SerializeField]
    private List<Config> _configList = new List<Config>();

    public Config GetConfig(int id)
    {
        for (int i = 0; i < _configList.Count; i++)
        {
            if (_configList[i].id == id)
            {
                return _configList[i];
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning("Failed to find ActorAttachEffectConfig config for: " + id);
        }
        return null;
    }
}
