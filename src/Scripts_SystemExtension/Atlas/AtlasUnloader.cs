/*
 * Lazily loads an AtlasResource prefab named at construction and forwards per-panel load and
 * unload calls to it, remembering which panel types it has loaded so that a repeated Load for the
 * same panel does nothing. The prefab is fetched through ResourceManager the first time
 * ResourceList is read and kept afterwards; a failed fetch logs a warning and is tried again on
 * the next access.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;

/// <summary>
/// 卸载器的单向数据
/// </summary>
public class AtlasUnloader
{
    private string _resourcePrefab = string.Empty;
    private AtlasResource _resourceList = null;
    private bool _isLoad;
    /// <summary>
    /// Panel types already passed to AtlasResource.Load; Load skips these and UnLoad removes them.
    /// </summary>
    private readonly HashSet<PanelType> _loadedPanels = new HashSet<PanelType>();

    public AtlasUnloader(string resourcePrefab)
    {
        _resourcePrefab = resourcePrefab;
    }

    /// <summary>
    /// Reading ResourceList here can trigger the lazy prefab load; a missing prefab gives false.
    /// </summary>
    public bool IsContainPanel(PanelType panelType)
    {
        AtlasResource atlas = ResourceList;
        if (atlas == null)
        {
            return false;
        }
        return atlas.PanelTypeList.Contains(panelType);
    }

    public void Load(PanelType panelType)
    {
        if (_loadedPanels.Contains(panelType))
        {
            return;
        }
        if (_resourcePrefab == string.Empty)
        {
            return;
        }

        // realtimeSinceStartup ignores time scale, so the logged elapsed time is real time.
        float start = Time.realtimeSinceStartup;

        AtlasResource atlas = ResourceList;
        if (atlas == null)
        {
            return;
        }
        atlas.Load(panelType);

        _isLoad = true;
        // The panel is recorded only after the atlas took the load, so a missing prefab leaves it
        // unrecorded and a later call tries again.
        _loadedPanels.Add(panelType);

        if (Global.LOG)
        {
            Debug.Log(string.Format("Finish load ResourceList {0}, elapsed {1}.", _resourcePrefab, Time.realtimeSinceStartup - start));
        }
    }
    private AtlasResource ResourceList
    {
        get
        {
            if (_resourceList == null)
            {
                _resourceList =
                    ResourceManager.Instance.LoadPrefab<AtlasResource>(_resourcePrefab, false);
                if (_resourceList == null)
                {
                    Debug.LogWarningFormat("load AtlasResource:{0} failed", _resourcePrefab);
                }
            }

            return _resourceList;
        }
    }

    public void UnLoad(PanelType panelType)
    {
        if (_resourcePrefab == string.Empty)
        {
            return;
        }
        // A panel that was never loaded is loaded first, so the atlas sees a Load before the
        // matching Unload.
        if (!_loadedPanels.Contains(panelType))
        {
            Load(panelType);
        }

        AtlasResource atlas = ResourceList;
        if (atlas != null)
        {
            atlas.Unload(panelType);
            // PanelType.None clears every tracked panel; any other type removes only itself.
            if (panelType == PanelType.None)
            {
                _loadedPanels.Clear();
            }
            else
            {
                _loadedPanels.Remove(panelType);
            }
            _isLoad = false;
        }
    }
}
