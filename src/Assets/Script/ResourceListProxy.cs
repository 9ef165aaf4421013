/*
 * Lets a scene object drive a named set of prefabs through ResourceManager as one unit. LoadAsync
 * starts a normal-priority load for each name, IsLoaded reports whether every one has finished,
 * and Unload releases each name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 一组资源(按名字)：一起异步加载、查询是否加载完、一起卸载。
/// </summary>
public class ResourceListProxy : MonoBehaviour
{
    public List<string> resourceList = new List<string>();

    public bool IsLoaded
    {
        get
        {
            ResourceManager resourceMgr = Singleton<ResourceManager>.Instance;
            for (int i = 0; i < resourceList.Count; ++i)
            {
                if (!resourceMgr.IsFinishLoad(resourceList[i]))
                {
                    return false;
                }
            }
            // An empty list counts as loaded.
            return true;
        }
    }

    public void LoadAsync()
    {
        ResourceManager resourceMgr = Singleton<ResourceManager>.Instance;
        for (int i = 0; i < resourceList.Count; ++i)
        {
            // Load results are not kept here; readiness is checked by name through IsLoaded.
            resourceMgr.LoadPrefabAsync<Object>(resourceList[i], ResourcePriority.Normal, false);
        }
    }

    public void Unload()
    {
        ResourceManager resourceMgr = Singleton<ResourceManager>.Instance;
        for (int i = 0; i < resourceList.Count; ++i)
        {
            resourceMgr.UnloadPrefab(resourceList[i]);
        }
    }
}
