/*
 * Stores ShareConfig rows by ID in a dictionary, filled by LoadConfig from the "ID" column or
 * rebuilt from the serialized list by OnAfterDeserialize, and also supports a search by platform
 * name. That search walks _configList rather than the dictionary, so it sees only what the list
 * holds: entries written by OnBeforeSerialize or restored by deserialization.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ShareConfigs
{
    private Dictionary<int, ShareConfig> _configs;

    [SerializeField]
    private List<ShareConfig> _configList;

    public ShareConfigs()
    {
    }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, ShareConfig>(path, "ID");
    }

    public ShareConfig GetConfigById(int id)
    {
        ShareConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG)
        {
            if (cfg == null)
            {
                Debug.LogWarning("Failed to find ShareConfig config for: " + id);
            }
        }

        return cfg;
    }

    public ShareConfig FindConfigById(int id)
    {
        ShareConfig cfg = null;
        _configs.TryGetValue(id, out cfg);
        return cfg;
    }

    public Dictionary<int, ShareConfig> Configs { get { return _configs; } }


    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ShareConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<ShareConfig>();
        _configList.AddRange(_configs.Values);
    }

    public ShareConfig GetShareConfigByPlatformName(string platformName)
    {
        // Linear scan that returns the first entry whose PlatformName equals the argument exactly;
        // each non-matching entry before it is logged with Debug.Log whatever Global.DEBUG says.
        int configListCount = _configList.Count;
        for (int i = 0; i < configListCount; ++i)
        {
            ShareConfig cfg = _configList[i];
            if (cfg.PlatformName == platformName)
            {
                return cfg;
            }else
            {
            Debug.Log(string.Format("ShareConfig:{0}", cfg.PlatformName));

            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find platformConfig:{0} _configList:{1}", platformName,_configList.Count));
        }

        // No match, including an empty list, returns null.
        return null;
    }
}
