/*
 * Keeps the scene configs keyed by SceneId, loaded from a path or rebuilt from the serialized
 * list, and offers lookups plus scene navigation. GetSceneList sorts the serialized list by
 * SceneId in place once. GetSceneByIndex, the first and last scene calls and IsValidScene all read
 * that list. Navigation treats scene ids as the range 1 to the list's count.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SceneConfigs
{
    private Dictionary<int, SceneConfig> _configs;

    [SerializeField]
    private List<SceneConfig> _configList;

    public SceneConfigs()
    {
    }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, SceneConfig>(path, "SceneId");
    }

    public SceneConfig GetConfigById(int id)
    {
        SceneConfig cfg = null;
        // TryGetValue leaves cfg null for an unknown id; the warning below is logged only when
        // Global.DEBUG is set.
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG)
        {
            if (cfg == null)
            {
                Debug.LogWarning("Failed to find SceneConfig config for: " + id);
            }
        }

        return cfg;
    }

    public SceneConfig FindConfigById(int id)
    {
        SceneConfig cfg = null;
        _configs.TryGetValue(id, out cfg);
        return cfg;
    }

    public Dictionary<int, SceneConfig> Configs { get { return _configs; } }


    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SceneConfig>();

        // Dictionary.Add throws if two list entries share a SceneId.
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].SceneId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SceneConfig>();
        _configList.AddRange(_configs.Values);
    }

	private bool _isInit = false;
    public List<SceneConfig> GetSceneList()
    {
        if (_isInit)
        {
            return _configList;
        }

        _isInit = true;
        _configList.Sort(SortSceneConfig);

        return _configList;
    }

    public SceneConfig GetSceneByIndex(int index)
    {
        if (index < 0 || index >= _configList.Count)
        {
            // Any index outside the list falls back to the first entry; indexes follow SceneId
            // order only after GetSceneList has run.
            return _configList[0];
        }

        return _configList[index];
    }


    private static int SortSceneConfig(SceneConfig left, SceneConfig right)
    {
        return left.SceneId.CompareTo(right.SceneId);
    }

    public SceneConfig GetLastScene()
    {
        List<SceneConfig> list = GetSceneList();
        if (list.Count == 0)
        {
            return null;
        }

        return list[list.Count - 1];
    }

    public SceneConfig GetFirstScene()
    {
        List<SceneConfig> list = GetSceneList();
        if (list.Count == 0)
        {
            return null;
        }

        return list[0];
    }


    /// <summary>
    /// Valid means 1 through the scene count, e.g. with 4 scenes, 1 to 4 pass and 0 or 5 fail.
    /// </summary>
    public bool IsValidScene(int scene) 
    {
        int sceneCount = GetSceneList().Count;
        if (scene > sceneCount 
            || scene < 1)
        {
            return false;
        }

        return true;
    }

    public int GetNextScene(int sceneId)
    {

        // Stays on the last scene: with 4 scenes, 3 gives 4 and 4 gives 4.
        int index = sceneId + 1;
        if (!IsValidScene(index))
        {
            return sceneId;
        }

        return index;
    }

    public int GetPrevScene(int sceneId)
    {
        // Falls back to 1 when the step leaves the range: 3 gives 2, 1 gives 1.
        int index = sceneId-1;
        if (!IsValidScene(index))
        {
            return 1;
        }

        return index;
    }

    /// <summary>
    /// Null for an unknown id, otherwise the scene's level ids in ascending order.
    /// </summary>
    public List<int> GetSceneLevelList(int id)
    {
        SceneConfig cfg = GetConfigById(id);
        if (cfg != null)
        {
            return cfg.GetLevelList();
        }

        return null;
    }
}
