/*
 * Indexes character resource entries (portrait, head portrait and prefab names) by character id
 * and grade, and keeps each enabled instance in a shared static list so the static getters can
 * search all of them. Awake packs the serialized entries into a dictionary and then drops the
 * list, so FindResource only finds anything after Awake has run. The static getters walk the
 * shared list in enable order and return the first match; FindResource falls back from the
 * requested grade down to grade 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterResourceConfig : MonoBehaviour
{
    [System.Serializable]
    public class CharacterResource
    {
        public int id;
        public int grade;
        public string headPortrait;
        public string portrait;
        public string prefab;
        public string simplePrefab;
    }

    [HideInInspector]
    [SerializeField]
    private int _id;
    [HideInInspector]
    [SerializeField]
    private UIAtlas _headPortraitAtlas;
    [HideInInspector]
    [SerializeField]
    private UIAtlas _portraitAtlas;
    public List<CharacterResource> characterConfigs;

    /// <summary>
    /// Keyed by id + (grade &lt;&lt; 16); e.g. id 1001, grade 2 gives 1001 + 131072 = 132073. Keys
    /// stay distinct only while id lies in 0..65535.
    /// </summary>
    public Dictionary<int, CharacterResource> characterConfigDict = new Dictionary<int, CharacterResource>();

    /// <summary>
    /// OnEnable and OnDisable fill and empty this list, so a disabled or destroyed instance is
    /// invisible to every static getter.
    /// </summary>
    private static List<CharacterResourceConfig> _configList = new List<CharacterResourceConfig>();
    public static List<CharacterResourceConfig> ConfigList { get { return _configList; } }

    public int Id { get { return _id; } }

    public List<CharacterResource> ResourceList { get { return characterConfigs; } }

    private void Awake()
    {
        if (characterConfigs == null)
        {
            return;
        }

        for(int i = 0; i < characterConfigs.Count; i++)
        {
            CharacterResource resource = characterConfigs[i];
            int key = resource.id + (resource.grade << 16);
            // On a duplicate id/grade pair the first entry wins; later ones are only logged in
            // debug builds.
            if (!characterConfigDict.ContainsKey(key))
            {
                characterConfigDict.Add(key, resource);
            }
            else if (Global.DEBUG)
            {
                Debug.LogError(string.Format("characterConfigs already contains char:{0} stage:{1}", resource.id, resource.grade));
            }
        }
        // From here on ResourceList returns null, and GetHeadPortrait and ContainsId read the
        // dictionary values instead of the list.
        characterConfigs = null;
    }

    private void OnEnable()
    {
        _configList.Add(this);
    }

    private void OnDisable()
    {
        _configList.Remove(this);
    }

    #region Get

    /// <summary>
    /// Maps the character id to its ResourceId through the character config table, then passes that
    /// ResourceId as the entry id to the two-argument GetResource, which searches every instance
    /// rather than one group.
    /// </summary>
    public static CharacterResource GetResourceConfigByCharacterId(int characterId,int stage)
    {
        CharacterConfigs cConfig = Singleton<ConfigManager>.Instance.Character;
        CharacterConfig config = cConfig.GetConfigById(characterId);
        if (config == null)
            return null;
        int groudId = config.ResourceId;
        return GetResource(groudId, stage);
    }

    public static CharacterResourceConfig GetResourceConfig(int groupId)
    {
        var list = ConfigList;
        for (int i=0;i< list.Count;i++)
        {
            var config = list[i];
            if (config._id == groupId)
            {
                return config;
            }
        }

        if (Global.DEBUG)
        {
            Debug.Log("Failed to find resource config group: " + groupId);
        }

        return null;
    }

    /// <summary>
    /// Restricts the search to one group, unlike the overloads below that scan every registered
    /// instance.
    /// </summary>
    public static CharacterResource GetResource(int groupId, int id, int grade)
    {
        CharacterResourceConfig config = GetResourceConfig(groupId);
        if (config == null)
        {
            return null;
        }

        CharacterResource resource = config.FindResource(id, grade);
        if (resource == null && Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Failed to find character resource config for id {0}, grade {1}", id, grade));
        }
        return resource;
    }

    /// <summary>
    /// Returns the first hit in registration order, so when two instances hold the same id, the one
    /// enabled first wins.
    /// </summary>
    public static CharacterResource GetResource(int id, int stage = 0)
    {
        var list = ConfigList;
        for (int i = 0; i < list.Count; i++)
        {
            var config = list[i];
            var result = config.FindResource(id, stage);
            if (result != null)
            {
                return result;
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Failed to find character resource config for id {0}, grade {1}", id, stage));
        }

        return null;
    }

    public static CharacterResource GetResource(int id, int stage, out CharacterResourceConfig resourceConfig)
    {
        resourceConfig = null;

        var list = ConfigList;

        for (int i = 0; i < list.Count; i++)
        {
            var config = list[i];
            CharacterResource resource = config.FindResource(id, stage);
            if (resource != null)
            {
                resourceConfig = config;
                return resource;
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Failed to find character resource config for id {0}, grade {1}", id, stage));
        }

        return null;
    }

    /// <summary>
    /// Tries the exact grade first, then each lower grade down to 0. E.g. with stage 3 and only
    /// grade 1 stored, it tries 3, 2 and 1 and returns the grade 1 entry. A negative stage skips
    /// the loop and returns null.
    /// </summary>
    public CharacterResource FindResource(int id, int stage=0)
    {
        CharacterResource resource = null;
        for (int i = stage; i >= 0; i--)
        {
            int key = id + (i << 16);
            if (characterConfigDict.TryGetValue(key, out resource))
            {
                break;
            }
        }
        return resource;
    }
    #endregion

    #region Properties

    public UIAtlas HeadPortraitAtlas
    {
        get
        {
            return _headPortraitAtlas;
        }
    }

    public UIAtlas PortraitAtlas
    {
        get
        {
            return _portraitAtlas;
        }
    }

    #endregion

    #region Atlas Methods

    /// <summary>
    /// Gives true when no entry has this exact id and grade or its headPortrait is empty, so only a
    /// named sprite missing from the atlas gives false; there is no grade fallback here.
    /// </summary>
    public bool HasValidHeadPortrait(int charId, int stage)
    {
        string portraitName = GetHeadPortrait(charId, stage);
        if (string.IsNullOrEmpty(portraitName))
        {
            return true;
        }
        return _headPortraitAtlas.GetSprite(portraitName) != null;
    }

    private string GetHeadPortrait(int charId, int stage)
    {
        // The cast lets ?? choose the serialized list before Awake and the dictionary values after
        // it.
        foreach (var resource in (IEnumerable<CharacterResource>)characterConfigs ?? characterConfigDict.Values)
        {
            if (resource.id == charId && resource.grade == stage)
            {
                return resource.headPortrait;
            }
        }
        return string.Empty;
    }

    public bool ContainsId(int itemId)
    {
        foreach (var resource in (IEnumerable<CharacterResource>)characterConfigs ?? characterConfigDict.Values)
        {
            if (resource.id == itemId)
            {
                return true;
            }
        }
        return false;
    }

    #endregion
}
