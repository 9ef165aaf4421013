/*
 * Supplies an actor's main, palette-colour and alpha textures as runtime lists, filled once per
 * Load. Each named texture is loaded from the actor's asset bundle, or, when that bundle is not
 * registered, the texture arrays assigned on the component are copied instead. The bundle name is
 * looked up lazily from the GameObject's name and cached, and for each texture the bundle may be
 * switched between "normal" and "safe" variants according to markers in the texture name. Unload
 * releases both the runtime lists and the assigned arrays and clears the loaded flag so the next
 * Load starts over.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActorTextures : MonoBehaviour {
    public Texture2D[] textureList;
    public Texture2D[] paletteColorTextureList;
    public Texture2D[] alphaTextureList;

    public string[] textureName;
    public string[] paletteColorTextureName;
    public string[] alphaTextureName;

    /// <summary>
    /// These list instances are the ones the properties hand out; Load and Unload clear and refill
    /// them in place, so a caller holding a reference sees the changes.
    /// </summary>
    private List<Texture2D> _textureList = new List<Texture2D>();
    private List<Texture2D> _paletteColorTextureList = new List<Texture2D>();
    private List<Texture2D> _alphaTextureList = new List<Texture2D>();

    private bool _isLoad = false;
    private string _bundleName = string.Empty;

    /// <summary>
    /// Parses the last character of the name as a digit, so "body_pI_2" gives 2; a non-digit last
    /// character makes int.Parse throw, and an empty string makes Substring throw.
    /// </summary>
    public int GetPCIndex(string pIName) {
        string text = pIName.Substring(pIName.Length - 1, 1);
        return int.Parse(text);
    }

    public List<Texture2D> TextureList {
        get {
            return _textureList;
        }
    }

    public List<Texture2D> PaletteColorTextureList {
        get {
            return _paletteColorTextureList;
        }
    }

    public List<Texture2D> AlphaTextureList {
        get {
            return _alphaTextureList;
        }
    }

    public void Load() {

        if (_isLoad) {
            return;
        }

        string bundleName = BundleName;

        if (Singleton<AssetBundleManager>.Instance.HasAssetBundle(bundleName)) {
            _textureList = LoadTextures(_textureList, textureName, bundleName);
            _paletteColorTextureList = LoadTextures(_paletteColorTextureList, paletteColorTextureName, bundleName);
            _alphaTextureList = LoadTextures(_alphaTextureList, alphaTextureName, bundleName);
        } else {
            LoadEx();
        }
        // Set on both branches, so repeated Load calls do nothing until Unload resets the flag.
        _isLoad = true;
    }

    public void LoadEx() {
        _textureList.Clear();
        _textureList.AddRange(textureList);

        _paletteColorTextureList.Clear();
        _paletteColorTextureList.AddRange(paletteColorTextureList);

        _alphaTextureList.Clear();
        _alphaTextureList.AddRange(alphaTextureList);
    }

    /// <summary>
    /// Clears and refills the passed list in place and returns that same list. Names whose texture
    /// fails to load are skipped, so list positions can stop matching positions in the name array.
    /// </summary>
    private List<Texture2D> LoadTextures(List<Texture2D> textureList, string[] textureNameList, string bundleName) {

        textureList.Clear();
        for (int textureIndex = 0; textureIndex < textureNameList.Length; textureIndex++) {
            string texturePath = textureNameList[textureIndex];

            string finalBundleName = GetFinalBundleName(texturePath, bundleName);

            Texture2D texture = Singleton<ResourceManager>.Instance.LoadTextureAsset(texturePath, finalBundleName, true) as Texture2D;
            if (texture != null) {
                textureList.Add(texture);
            } else {
                if (Global.DEBUG) {
                    Debug.LogWarningFormat("LoadTextures prefabName :{0} failed asset not in assetBundle:{1} gameObject:{2}", texturePath, bundleName, gameObject.name);
                }
            }
        }

        return textureList;
    }

    /// <summary>
    /// Only bundle names containing the "a.s.c" marker are rewritten. Textures named with "_pI_0"
    /// or "_pC_0" move from "normal" to "safe", and other names containing "etc" move from "safe"
    /// to "normal". For example, bundle "x_a.s.c_normal" with texture "hero_pI_0" becomes
    /// "x_a.s.c_safe". Replace swaps every occurrence in the bundle name.
    /// </summary>
    private string GetFinalBundleName(string textureName, string bundleName) {

        if (!bundleName.Contains("a.s.c")) {
            return bundleName;
        }

        string finalBundleName = bundleName;

        if (textureName.Contains("_pI_0") || textureName.Contains("_pC_0")) {
            if (finalBundleName.Contains("normal")) {
                finalBundleName = finalBundleName.Replace("normal", "safe");
            }
        } else if (textureName.Contains("etc") && finalBundleName.Contains("safe")) {
            finalBundleName = finalBundleName.Replace("safe", "normal");
        }
        return finalBundleName;
    }

    /// <summary>
    /// Loading first ensures the runtime lists are populated before they are released. Each release
    /// step unloads both the runtime list and the assigned array, and clearing the flag lets a
    /// later Load fill the lists again.
    /// </summary>
    public void Unload() {
        if (!_isLoad) {
            Load();
        }

        UnLoadTextureAsset();
        UnLoadAlphaTextureAsset();
        UnLoadPaletteColorTextureAsset();
        _isLoad = false;
    }

    private void UnLoadTextureAsset() {
        for (int index = 0; index < _textureList.Count; index++) {
            Texture2D texture = _textureList[index];
            if (texture != null) {
                Resources.UnloadAsset(texture);
            }
        }
        _textureList.Clear();

        for (int index = 0; index < textureList.Length; index++) {
            Texture2D texture = textureList[index];
            if (texture != null) {
                Resources.UnloadAsset(texture);
            }
        }
    }

    private void UnLoadAlphaTextureAsset() {
        for (int index = 0; index < _alphaTextureList.Count; index++) {
            Texture2D texture = _alphaTextureList[index];
            if (texture != null) {
                Resources.UnloadAsset(texture);
            }
        }
        _alphaTextureList.Clear();

        for (int index = 0; index < alphaTextureList.Length; index++) {
            Texture2D texture = alphaTextureList[index];
            if (texture != null) {
                Resources.UnloadAsset(texture);
            }
        }
    }

    private void UnLoadPaletteColorTextureAsset() {

        for (int index = 0; index < _paletteColorTextureList.Count; index++) {
            Texture2D texture = _paletteColorTextureList[index];
            if (texture != null) {
                Resources.UnloadAsset(texture);
            }
        }
        _paletteColorTextureList.Clear();

        for (int index = 0; index < paletteColorTextureList.Length; index++) {
            Texture2D texture = paletteColorTextureList[index];
            if (texture != null) {
                Resources.UnloadAsset(texture);
            }
        }
    }

    public string BundleName {
        get {

            // An empty cache value covers both "not yet resolved" and "lookup failed", so a failed
            // lookup logs an error and is retried on every access.
            if (string.IsNullOrEmpty(_bundleName)) {
                string prefabName = gameObject.name;
                ResourcePathConfig.ResourcePath resourcePath = ResourceManager.GetResourcePath(prefabName);
                if (resourcePath.name != string.Empty) {
                    _bundleName = resourcePath.assetBundleName.ToLower();
                } else {
                    Debug.LogError(string.Format("Can't find ResourcePath for:{0}", prefabName));
                }
            }
            return _bundleName;
        }
    }

    /// <summary>
    /// Returns true at the first of the three categories that fails, so later categories are
    /// neither checked nor logged.
    /// </summary>
    public static bool IsInValidTexture(ActorTextures texture) {

        if (CheckTextureList(texture.textureList, texture.textureName, texture.gameObject.name)) {
            return true;
        }
        if (CheckTextureList(texture.paletteColorTextureList, texture.paletteColorTextureName, texture.gameObject.name)) {
            return true;
        }
        if (CheckTextureList(texture.alphaTextureList, texture.alphaTextureName, texture.gameObject.name)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A set is invalid if any entry is null, if any texture whose name contains "_pI" is not
    /// Alpha8, or if the texture and name arrays differ in length. The per-entry checks run first
    /// and stop at the first bad entry.
    /// </summary>
    private static bool CheckTextureList(Texture2D[] textureList, string[] textureName, string prefabName) {
        if (textureList == null && Global.DEBUG) {
            Debug.LogWarningFormat("actorTexture:{0} textureList not set", prefabName);
        }
        for (int index = 0; index < textureList.Length; index++) {
            Texture2D texture = textureList[index];
            if (texture == null) {
                Debug.LogErrorFormat("texturePrefab :{0} has null texture", prefabName);
                return true;
            } else if (texture.name.Contains("_pI") && texture.format != TextureFormat.Alpha8) {
                Debug.LogErrorFormat("texturePrefab :{0} texture:{1} format:{2} not Alpha8", prefabName, texture.name, texture.format);
                return true;
            }
        }
        if (textureList.Length != textureName.Length) {
            Debug.LogErrorFormat("texturePrefab:{0} not set textureNameList", prefabName);
            return true;
        }
        return false;
    }
}
