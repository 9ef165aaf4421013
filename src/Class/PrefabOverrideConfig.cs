/*
 * Registers itself as PrefabConfig's override when it wakes and answers lookups from its own
 * array.
 */
using UnityEngine;

//预加载Prefab覆写配置
public class PrefabOverrideConfig : MonoBehaviour
{
	
    //不能禁止覆写预加载配置 原因：大量sprite图片，需要动态决定是否预加载
    public PrefabConfig.Config[] configList;
    
    void Awake()
    {
        // Replaces any override registered earlier, so only the latest one to wake is consulted.
        PrefabConfig.Instance.OverrideConfig = this;
    }

    void Destroy()
    {
        PrefabConfig prefabConfig = PrefabConfig.Instance;
        if (prefabConfig != null)
        {
            prefabConfig.OverrideConfig = null;
        }
    }

    /// <summary>
    /// A linear search in which the first match wins; a miss returns PrefabConfig.empty.
    /// </summary>
    public PrefabConfig.Config GetConfig(string prefab)
    {
        for (int index = 0; index < configList.Length; ++index)
        {
            if (configList[index].prefab == prefab)
            {
                return configList[index];
            }
        }
        return PrefabConfig.empty;
    }
}
