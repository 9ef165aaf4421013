/*
 * Loads and unloads the listed textures for one UI panel, but only while the UI manager's current
 * scene type matches this entry's uiSceneType. Load takes each texture from the asset bundle that
 * the prefab name maps to and keeps the references. Unload and UnLoadWhenPanelDisable both release
 * the textures through UnLoadEx, which clears the loaded flag but keeps the list, so the next Load
 * reuses it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 图集绑定类
/// </summary>
[System.Serializable]
public class AtlasBindInfo
{
    public PanelType panelType;
    public List<string> list;
    /// <summary>
    /// True between a finished Load and the next UnLoadEx, so nothing is loaded twice and nothing
    /// is unloaded before it was loaded.
    /// </summary>
    private bool _isLoaded = false;
    public UISceneType uiSceneType = UISceneType.Main;

    private List<Texture> _textureList = new List<Texture>();
    private string _assetPath = string.Empty;

    public void Load(string assetPath, string prefabName)
    {
        UISceneType uiSceneType = UIManager.GetUISceneType(Singleton<UIManager>.Instance.CurUiGroupType);
        if (this.uiSceneType != uiSceneType)
            return;
        if (_isLoaded)
        {
            return;
        }
        _assetPath = assetPath;
        // Textures from an earlier load stay in the list after UnLoadEx, so they are reused here
        // instead of being fetched again.
        if (_textureList.Count > 0)
        {
            _isLoaded = true;
            return;
        }
                                  
        ResourcePathConfig.ResourcePath rp = ResourceManager.GetResourcePath(prefabName);
        string prefabAssetBundleName = string.Empty;
        if (!string.IsNullOrEmpty(rp.name))
        {
            prefabAssetBundleName = rp.assetBundleName;
        }
        // When the prefab has no resource path, the bundle name stays empty and no texture is
        // loaded. Names that load as null are skipped.
        bool hasAssetBundle = AssetBundleManager.Instance.HasAssetBundle(prefabAssetBundleName);
        for (int i = 0, count = list.Count; i < count; i++)
        {
            var n = list[i];
            Texture tx = null;

            if (hasAssetBundle)
            {
                tx = ResourceManager.Instance.LoadTextureAsset(n, prefabAssetBundleName, true);
            }
            if (tx != null)
            {
                _textureList.Add(tx);
            }
        }
        _isLoaded = true;
    }

    public void Unload()
    {
        UISceneType uiSceneType = UIManager.GetUISceneType(Singleton<UIManager>.Instance.CurUiGroupType);
        if (this.uiSceneType != uiSceneType)
            return;
        UnLoadEx();
    }

    private void UnLoadEx()
    {
        if (!_isLoaded)
        {
            return;
        }

        for (int i = 0; i < _textureList.Count; i++)
        {
            var del = _textureList[i];
            if (del != null)
            {
                Resources.UnloadAsset(del);
            }
        }
        _isLoaded = false;
    }

    public void UnLoadWhenPanelDisable()
    {
        UISceneType uiSceneType = UIManager.GetUISceneType(Singleton<UIManager>.Instance.CurUiGroupType);
        // Unlike Unload, an entry bound to a panel is released whenever that panel is closed,
        // whatever the current scene type.
        if (panelType == PanelType.None && this.uiSceneType == uiSceneType)
            return;
        if (!Singleton<UIManager>.Instance.IsPanelOpend(panelType))
        {
            UnLoadEx();
        }
    }

    public PanelType PanelType
    {
        get
        {
            return panelType;
        }
    }
}
