/*
 * Holds one scene's id, its name value and the ids of its levels, and resolves its first and last
 * level through the level table in ConfigManager. GetLevelList copies the level id array into a
 * list sorted ascending on first use, and both level lookups read from that list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SceneConfig
{
    [SerializeField]
    private int _sceneId;

    [SerializeField]
    private int _sceneName;

    [SerializeField]
    private int[] _level;

    public SceneConfig()
    {
    }

    public int SceneId
    {
        get
        {
            return _sceneId;
        }
        set
        {
            _sceneId = value;
        }
    }

    public int SceneName
    {
        get
        {
            return _sceneName;
        }
        set
        {
            _sceneName = value;
        }
    }

    public int[] Level
    {
        get
        {
            return _level;
        }
        set
        {
            _level = value;
        }
    }

    /// <summary>
    /// Sorted copy of _level, filled lazily; while it is empty it counts as not yet built.
    /// </summary>
    private List<int> _levelList = new List<int>();

    public LevelConfig GetFirstLevel()
    {
        List<int> list = GetLevelList();
        if (list.Count == 0)
        {
            return null;
        }

        // Lowest level id after sorting, e.g. level ids 12;10;11 give 10 here and 12 from
        // GetLastLevel.
        return Singleton<ConfigManager>.Instance.Level.GetConfigById(list[0]);
	}

    public LevelConfig GetLastLevel()
    {
        List<int> list = GetLevelList();
        if (list.Count == 0)
        {
            return null;
        }

        return Singleton<ConfigManager>.Instance.Level.GetConfigById(list[list.Count - 1]);
    }

    public List<int> GetLevelList()
    {
        if (_levelList.Count != 0)
        {
            return _levelList;
        }

        _levelList.AddRange(_level);
        _levelList.Sort(SortLevelConfig);

        return _levelList;
    }

    private static int SortLevelConfig(int left, int right)
    {
        return left.CompareTo(right);
    }

    public void ParseLevel(string text)
    {
        _level = ConfigLoader.Split(text, ';');
    }
}
