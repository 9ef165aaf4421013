/*
 * Indexes the serialized skill prefab configs by id at Awake and serves them, and their prefab
 * groups, by id and index. After Awake the list is discarded, so every lookup goes through
 * skillConfigDict. FindPrefabConfig returns null silently, while GetPrefabConfig and
 * GetPrefabGroup also warn in debug builds.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillPrefabConfig : Singleton<SkillPrefabConfig>
{
    public List<PrefabConfig> skillConfigs;

    public Dictionary<int, PrefabConfig> skillConfigDict = new Dictionary<int, PrefabConfig>();

    protected override void Awake()
    {
        base.Awake();
        
        for (var i = 0; i < skillConfigs.Count; i++)
        {
            var config = skillConfigs[i];
            // Dictionary.Add throws on a duplicate id, so every id in the list must be unique.
            skillConfigDict.Add(config.id, config);
        }
        skillConfigs = null;
    }

    public PrefabConfig FindPrefabConfig(int id)
    {
        PrefabConfig prefabConfig = null;
        skillConfigDict.TryGetValue(id, out prefabConfig);
        return prefabConfig;
    }

    public PrefabConfig GetPrefabConfig(int id)
    {
        var result = FindPrefabConfig(id);
        if (result == null && Global.DEBUG)
        {
            Debug.LogWarning("Failed to get skill prefab config for: " + id);
        }
        return result;
    }

    public PrefabGroup GetPrefabGroup(int id, int index)
    {
        var config = GetPrefabConfig(id);
        if (config == null)
        {
            // A missing config stops here, so GetPrefabConfig's warning is the only one logged.
            return null;
        }

        return config.GetPrefabGroup(index);
    }

    [System.Serializable]
    public class PrefabConfig
    {
        public int id;

        public PrefabGroup[] prefabGroupList;

        public AttackAttributes attributes;

        public PrefabGroup GetPrefabGroup(int index)
        {
            var groupCount = prefabGroupList.Length;
            // Valid indices run from 0 to length - 1; for example, three groups accept 0, 1 or 2.
            if (index < 0 || index >= groupCount)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarningFormat("Skill prefab index {0} out of range [{1},{2}]", index, 0, groupCount - 1);
                }
                return null;
            }

            return prefabGroupList[index];
        }
    }

    [System.Serializable]
    public class PrefabGroup
    {
        public string[] prefabList;
    }
}
