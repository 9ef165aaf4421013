/*
 * Registers this NPC object with the main scene manager while it is enabled, so it can be found by
 * system type, and loads its NPC config by id.
 */
using UnityEngine;

/// <summary>
/// 把 NPC 配置(NpcConfig)绑定到主场景里的 NPC 物体上：启用时按 npcId 取配置并登记到
/// MainSceneManager(按系统类型 FindNpc 找到它)，停用时取消登记
/// </summary>
public class NpcBinder : MonoBehaviour {
    public int npcId;
    public SystemType systemType;

    private NpcConfig _config;

    public SystemType SystemType {
        get {
            return systemType;
        }
    }

    void OnEnable() {
        if (_config == null) {
            // Loaded on the first enable and kept through later disables and enables.
            _config = Singleton<ConfigManager>.Instance.NpcConfig.GetConfigById(npcId);
        }

        MainSceneManager sceneMgr = MainSceneManager.Instance;
        if (sceneMgr != null) {
            sceneMgr.AddNpc(this);
        }
    }

    void OnDisable() {
        MainSceneManager sceneMgr = MainSceneManager.Instance;
        if (sceneMgr != null) {
            sceneMgr.RemoveNpc(this);
        }
    }
}
