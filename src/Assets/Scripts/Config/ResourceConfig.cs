/*
 * Every enabled component joins one static list shared by all instances, and Awake builds each
 * component's own id map from configList. GetResourceConfig scans the list in enable order and
 * returns the first component of the requested type. GetResource returns the first component of
 * that type whose map holds the id, and it also reports that component.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 图标资源配置：一类图标(ResourceType)的图集和 id -> 精灵名。
/// 放在 Main/Battle Resource Config 的 prefab 上，启用时登记，按类型和 id 查找。
/// </summary>
public class ResourceConfig : MonoBehaviour
{
    /// <summary>
    /// GetResourceConfig(int) compares these as ints, so the numbers, not the names, must match
    /// what callers pass.
    /// </summary>
    public enum ResourceType
    {
        None = 0,
        Icon = 1,
        Item = 2,
        AssistSkill = 3,
        PassiveSkill = 4,
        CharacterStageBorder = 5,
        CharacterGrowthLevel = 6,
        Emoji = 7,
        Knife = 8,
        GangIcon = 18,
    }

    [System.Serializable]
    public class Resource
    {
        public int id;
        public string iconSprite;
    }

    [SerializeField]
    private ResourceType _type;
    [SerializeField]
    private UIAtlas _iconAtlas;
    /// <summary>
    /// Read once in Awake; entries added later never reach the lookup map.
    /// </summary>
    public List<Resource> configList;

    private Dictionary<int, Resource> _resourceDict = new Dictionary<int, Resource>();

    /// <summary>
    /// Static and shared by every instance; it holds only enabled components, in the order they
    /// were enabled.
    /// </summary>
    private static List<ResourceConfig> _configList = new List<ResourceConfig>();

    public UIAtlas IconAtlas
    {
        get { return _iconAtlas; }
    }

    private void Awake()
    {
        if (configList == null)
        {
            return;
        }

        for (int i = 0; i < configList.Count; i++)
        {
            Resource resource = configList[i];
            // The first entry for an id wins; later duplicates are skipped and logged only in
            // debug builds.
            if (!_resourceDict.ContainsKey(resource.id))
            {
                _resourceDict.Add(resource.id, resource);
            }
            else if (Global.DEBUG)
            {
                Debug.LogError(string.Format("Resource config {0} already contains id:{1}", _type, resource.id));
            }
        }
    }

    private void OnEnable()
    {
        _configList.Add(this);
    }

    private void OnDisable()
    {
        _configList.Remove(this);
    }

    public static ResourceConfig GetResourceConfig(ResourceType type)
    {
        return GetResourceConfig((int)type);
    }

    /// <summary>
    /// When two enabled components share a type, the one enabled earlier is returned.
    /// </summary>
    public static ResourceConfig GetResourceConfig(int type)
    {
        for (int i = 0; i < _configList.Count; i++)
        {
            ResourceConfig config = _configList[i];
            if ((int)config._type == type)
            {
                return config;
            }
        }

        if (Global.DEBUG)
        {
            Debug.Log("Failed to find resource config: " + type);
        }
        return null;
    }

    public static Resource GetResource(ResourceType type, int id, out ResourceConfig resourceConfig)
    {
        resourceConfig = null;
        for (int i = 0; i < _configList.Count; i++)
        {
            ResourceConfig config = _configList[i];
            if (config._type != type)
            {
                continue;
            }
            Resource resource;
            // Unlike GetResourceConfig, this keeps searching other components of the same type
            // when this one lacks the id.
            if (config._resourceDict.TryGetValue(id, out resource))
            {
                resourceConfig = config;
                return resource;
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Failed to find resource config for type {0}, id {1}", type, id));
        }
        return null;
    }
}
