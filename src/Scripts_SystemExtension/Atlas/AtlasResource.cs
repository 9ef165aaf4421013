/*
 * Holds a component's atlas bindings and passes load and unload requests for a panel type to the
 * matching entries. PanelType.None selects all of them. Load and Unload check against a panel list
 * that only the PanelTypeList getter fills from bindList, skipping None and duplicates. A specific
 * panel is therefore accepted only after that getter has been read.
 */
using System.Collections.Generic;
using UnityEngine;

public class AtlasResource : MonoBehaviour
{
    public string path;
    public List<AtlasBindInfo> bindList;
    private List<PanelType> _panelTypeList = new List<PanelType>();
    public List<PanelType> PanelTypeList
    {
        get
        {
            // The list is built once, and an empty result is rebuilt on each read.
            if (_panelTypeList.Count == 0)
            {
                for (int i = 0; i < bindList.Count; i++)
                {
                    PanelType pt = bindList[i].PanelType;
                    if (pt == PanelType.None)
                    {
                        continue;
                    }
                    if (_panelTypeList.Contains(pt))
                    {
                        if (Global.DEBUG)
                        {
                            Debug.LogWarningFormat(
                                "AtlasResource already has panelType:{0}", pt);
                        }
                        continue;
                    }
                    _panelTypeList.Add(pt);
                }
            }
            return _panelTypeList;
        }
    }

    public void Load(PanelType panelType)
    {
        if (!_panelTypeList.Contains(panelType) 
            && panelType != PanelType.None)
        {
            return;
        }
        for (int i = 0; i < bindList.Count; i++)
        {
            AtlasBindInfo bindInfo = bindList[i];
            if (bindInfo.PanelType == panelType || panelType == PanelType.None)
            {
                // The game object's name serves as the prefab name when the asset bundle is looked
                // up.
                bindInfo.Load(path, gameObject.name);
            }
        }
    }

    public void Unload(PanelType panelType)
    {
        if (!_panelTypeList.Contains(panelType) 
            && panelType != PanelType.None)
        {
            return;
        }
        for (int i = 0; i < bindList.Count; i++)
        {
            AtlasBindInfo bindInfo = bindList[i];
            if (bindInfo.PanelType == panelType || panelType == PanelType.None)
            {
                bindInfo.Unload();
            }
        }
    }
    public void UnloadEx()
    {
        for (int i = 0; i < bindList.Count; i++)
        {
            AtlasBindInfo bindInfo = bindList[i];
            // Each entry decides for itself whether its panel is still open.
            bindInfo.UnLoadWhenPanelDisable();
        }
    }
}
