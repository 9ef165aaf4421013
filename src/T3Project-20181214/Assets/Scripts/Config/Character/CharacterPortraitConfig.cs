/*
 * Indexes portrait entries by id and grade and manages reference-counted portrait textures loaded
 * through ResourceManager. Enabled instances register in a static list, which the static lookups
 * and unload helpers walk in enable order. GetTexture loads a texture on its first request and
 * wraps it in a TextureBinder. Later requests for the same name only raise the binder's count, and
 * Release or UnloadTextures lower it until the asset is unloaded and the binder is freed for
 * reuse. Async prefab loads are counted so IsFinishAsyncLoading can report when every accepted
 * load has called back.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterPortraitConfigs : MonoBehaviour
{
    [System.Serializable]
    public class CharacterPortraitConfig
    {
        public int id;
        public int grade;
        public int index;
        public string portraitTextureName;
        public string paletteTextureName;
        public Texture paletteTexture;
        public Vector2 offset;
    }

    [SerializeField]
    private int _id;
    public List<CharacterPortraitConfig> characterConfigs;

    private string prefabName;

    /// <summary>
    /// Keyed by id + (grade &lt;&lt; 16). Awake uses Add, so a duplicate id/grade pair throws
    /// there.
    /// </summary>
    public Dictionary<int, CharacterPortraitConfig> characterConfigDict = new Dictionary<int, CharacterPortraitConfig>();

    private static List<CharacterPortraitConfigs> _configsList = new List<CharacterPortraitConfigs>();

    public static List<CharacterPortraitConfigs> ConfigsList { get { return _configsList; } }

    public List<CharacterPortraitConfig> ConfigList { get { return characterConfigs; } }

    public string assetPath;

    /// <summary>
    /// Binders are never removed from this list; an unloaded binder keeps its slot with an empty
    /// name until SetBinder reuses it.
    /// </summary>
    private List<TextureBinder> _loadedTextureList = new List<TextureBinder>();

    /// <summary>
    /// Reference count around one texture: Init counts the first use, each Acquire adds one and
    /// each Release removes one.
    /// </summary>
    public class TextureBinder
    {
        private int _useCount = 0;
        private Texture _texture;
        private string _name = string.Empty;

        public void Init(Texture texture)
        {
            _texture = texture;
            _name = texture.name;
            Acquire();
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public Texture Acquire()
        {
            _useCount++;
            return _texture;
        }

        public void Release(bool forceUnload = false)
        {
            _useCount--;
            // Reaching zero, or forceUnload, unloads the asset and clears the name, which marks
            // the binder as free.
            if (_useCount <= 0 || forceUnload)
            {
                UnloadAsset();
            }
        }

        private void UnloadAsset()
        {
            // An empty name means the binder is already unloaded or was never initialized, so
            // unloading again does nothing.
            if (string.IsNullOrEmpty(_name))
            {
                return;
            }
            if(_texture != null)
                Resources.UnloadAsset(_texture);
            _useCount = 0;
            _texture = null;
            _name = string.Empty;
        }
    }

    private void Awake()
    {
        for (int i = 0; i < characterConfigs.Count; i++)
        {
            CharacterPortraitConfig resource = characterConfigs[i];
            int key = resource.id + (resource.grade << 16);
            characterConfigDict.Add(key, resource);
        }
        characterConfigs = null;
        // Strips the "(Clone)" suffix that Unity adds to instantiated copies, leaving the name
        // that ResourceManager loads, unloads and resolves paths by.
        prefabName = name.Replace("(Clone)", string.Empty);
    }
    private void OnEnable()
    {
        _configsList.Add(this);
    }

    private void OnDisable()
    {
        _configsList.Remove(this);
    }

    public static void UnLoadPortraitConfig()
    {
        var configs = ConfigsList;
        for (int i = 0; i < configs.Count; i++)
        {
            var config = configs[i];
            config.UnloadTextures();
        }
    }

    /// <summary>
    /// Releases one use in the first instance that holds a binder with this name, then stops.
    /// </summary>
    public static void UnLoadPortrait(string textureName)
    {
        var configs = ConfigsList;
        for (int i = 0; i < configs.Count; i++)
        {
            var config = configs[i];
            if (config.Release(textureName))
            {
                break;
            }
        }
    }

    public static CharacterPortraitConfigs GetConfigs(int groupId)
    {
        var configs = ConfigsList;
        for (int i = 0; i < configs.Count; i++)
        {
            var config = configs[i];
            if (config._id == groupId)
            {
                return config;
            }
        }
        if (Global.DEBUG)
        {
            Debug.LogWarning("Failed to find character portrait config group: " + groupId);
        }
        return null;
    }

    public static CharacterPortraitConfig GetConfig(int id, int stage, out CharacterPortraitConfigs characterPortraitConfigs)
    {
        var configs = ConfigsList;
        for (int i = 0; i < configs.Count; i++)
        {
            var config = configs[i];
            var result = config.FindConfig(id, stage);
            if (result != null)
            {
                characterPortraitConfigs = config;
                return result;
            }
        }
        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Failed to find character protrait config for id {0}, grade {1}", id, stage));
        }
        characterPortraitConfigs = null;
        // A miss returns an empty config rather than null, so callers can detect it only through
        // the out parameter being null.
        return new CharacterPortraitConfig();
    }

    /// <summary>
    /// Same descending-grade fallback as the resource config: the exact grade first, then down to
    /// 0. Gives null when nothing matches or when stage is negative.
    /// </summary>
    public CharacterPortraitConfig FindConfig(int id, int stage =0)
    {
        CharacterPortraitConfig config = null;
        for (int i = stage; i >= 0; i--)
        {
            int key = id + (i << 16);
            if (characterConfigDict.TryGetValue(key, out config))
            {
                return config;
            }
        }
        return config;
    }

    public void LoadTextures()
    {
        Singleton<ResourceManager>.Instance.LoadPrefab<CharacterPortraitConfigs>(prefabName, false);
    }

    private int _asyncLoadingCount;

    public void LoadTexturesAsync()
    {
        // The counter rises only when the load request was accepted; OnTextureLoaded lowers it
        // when the callback arrives.
        if (Singleton<ResourceManager>.Instance.LoadPrefabAsync<CharacterPortraitConfigs>(prefabName, ResourcePriority.High, false, OnTextureLoaded))
        {
            _asyncLoadingCount++;
        }
    }

    public void UnloadTextures()
    {
        for (int i = 0; i < _loadedTextureList.Count; i++)
        {
            // A forced release unloads every texture, whatever its remaining use count.
            _loadedTextureList[i].Release(true);
        }
        Singleton<ResourceManager>.Instance.UnloadPrefab(prefabName);
        // Resetting the counter makes IsFinishAsyncLoading report true at once.
        _asyncLoadingCount = 0;
    }

    public bool Release(string textureName)
    {
        for (int i = 0; i < _loadedTextureList.Count; i++)
        {
            var binder = _loadedTextureList[i];
            if (binder.Name == textureName)
            {
                binder.Release();
                return true;
            }
        }
        return false;
    }

    public Texture GetTexture(string textureName)
    {
        for (int i = 0; i < _loadedTextureList.Count; i++)
        {
            var binder = _loadedTextureList[i];
            if (binder.Name == textureName)
            {
                // An already loaded texture only gains a use; it is not loaded again.
                return binder.Acquire();
            }
        }
        Texture result=null;
        // Requires a name of at least three characters, since Substring throws otherwise.
        string prefName=textureName.Substring(0,textureName.Length-3);
        ResourcePathConfig.ResourcePath newPath = ResourceManager.GetResourcePath(prefabName);
        string fullName= string.Empty;
        if (!string.IsNullOrEmpty(newPath.name))
        {
            fullName = newPath.assetBundleName;
            // Builds the bundle name from the asset path with slashes turned into dots, plus the
            // trimmed name. E.g. assetPath "Art/Portrait/" and textureName "abc123" give
            // "Art.Portrait.abc". When the prefab has no resource path entry, fullName stays
            // empty.
            fullName=string.Format("{0}{1}", assetPath.Replace("/","."),prefName);
        }
        result = Singleton<ResourceManager>.Instance.LoadTextureAsset(textureName,fullName,true);
        if (result != null)
        {
            // Only a successful load gets a binder, starting at one use.
            SetBinder(result);
        }
        else
        {
            if (Global.DEBUG)
                Debug.LogWarningFormat("Can't Get Texture path:{0}  textureName:{1}", assetPath, textureName);
        }
        return result;
    }

    private void SetBinder(Texture texture)
    {
        // Reuses the first freed binder before growing the list.
        for (int i = 0; i < _loadedTextureList.Count; i++)
        {
            var result = _loadedTextureList[i];
            if (string.IsNullOrEmpty(result.Name))
            {
                result.Init(texture);
                return;
            }
        }
        TextureBinder binder = new TextureBinder();
        binder.Init(texture);
        _loadedTextureList.Add(binder);
    }

    #region Async Loading Feature

    private void OnTextureLoaded(Object prefab, object param = null)
    {
        _asyncLoadingCount--;
    }

    public bool IsFinishAsyncLoading
    {
        get
        {
            return _asyncLoadingCount == 0;
        }
    }

    #endregion
}
