/*
 * Registers the component in Awake and clears it in OnDestroy; a later Awake takes over the
 * registration.
 */
using UnityEngine;

/// <summary>
/// 场景单例Mono：放在某个场景里的唯一组件，Awake 时登记，随场景销毁时注销。
/// 当前场景中没有该组件时 Instance 为 null，不会自动创建。
/// </summary>
public class SceneSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _instance;

    public static T Instance {
        get { return _instance; }
    }

    protected virtual void Awake()
    {
        if (_instance != null && !ReferenceEquals(_instance, this)) {
            Debug.LogWarning(string.Format("Duplicate scene singleton {0}, the new one replaces the old one.", typeof(T).Name));
        }
        _instance = this as T;
    }

    protected virtual void OnDestroy()
    {
        // Only the registered instance clears it, so destroying a replaced older copy keeps the
        // newer instance.
        if (ReferenceEquals(_instance, this)) {
            _instance = null;
        }
    }
}
