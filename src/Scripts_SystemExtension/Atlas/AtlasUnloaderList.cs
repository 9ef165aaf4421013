/*
 * Keeps one AtlasUnloader per resource prefab name and passes load and unload calls for a panel
 * type to the unloaders that contain that panel. Init must run before the others, or they have
 * nothing to act on.
 */
using System.Collections.Generic;
using UnityEngine;
public class AtlasUnloaderList : MonoBehaviour
{
    public string resourceListPath;
    private List<AtlasUnloader> _resourceLoadList = new List<AtlasUnloader>();
    private List<string> _resourceList = new List<string>();

    private void Awake()
    {
    }

    private void OnDestroy()
    {
    }

    private void Init()
    {
        for (int i = 0; i < _resourceList.Count; i++)
        {
            AtlasUnloader unloader = null;
            string resourcePrefab = _resourceList[i];
            // Unloaders are matched to names by index. A repeat call keeps the existing unloaders
            // and only creates new ones for names beyond the current count.
            if (i < _resourceLoadList.Count)
            {
                unloader = _resourceLoadList[i];
            }
            else
            {
                unloader = new AtlasUnloader(resourcePrefab);
                _resourceLoadList.Add(unloader);
            }
        }
    }

    private void Unload(PanelType panelType)
    {
        for (int i = 0; i < _resourceLoadList.Count; i++)
        {
            AtlasUnloader unloader = _resourceLoadList[i];
            if (unloader.IsContainPanel(panelType))
            {
                unloader.UnLoad(panelType);
            }
        }
    }

    private void Load(PanelType panelType)
    {
        for (int i = 0; i < _resourceLoadList.Count; i++)
        {
            AtlasUnloader unloader = _resourceLoadList[i];
            if (unloader.IsContainPanel(panelType))
            {
                unloader.Load(panelType);
            }
        }
    }

    private void UnloadAll()
    {
        for (int i = 0; i < _resourceLoadList.Count; i++)
        {
            // PanelType.None goes to every unloader without the containment check that Unload
            // uses.
            _resourceLoadList[i].UnLoad(PanelType.None);
        }
    }
}
