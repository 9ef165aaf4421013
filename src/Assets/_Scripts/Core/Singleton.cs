/*
 * Instance looks for an existing component or else creates one, and keeps it across scene loads.
 * Awake registers the first instance and removes later duplicates, and OnDestroy marks the
 * singleton destroyed so that Instance stops creating new ones.
 */
using UnityEngine;

/// <summary>
/// 全局单例Mono。第一次读取 Instance 时，若还没有登记的实例（场景中也找不到），就创建一个挂着该组件的 GameObject；
/// 单例所在的对象一直保留（DontDestroyOnLoad），切换场景不销毁。
/// 登记的实例被销毁以后（例如退出游戏时），Instance 返回 null，不再重新创建，直到有新的实例 Awake 登记。
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _instance;
    static bool _isDestroyed;

    public static T Instance {
        get {
            // _isDestroyed blocks re-creation after the registered instance is destroyed; a new
            // instance's Awake clears it.
            if (_instance == null && !_isDestroyed) {
                _instance = FindObjectOfType<T>();
                if (_instance == null) {
                    GameObject go = new GameObject(typeof(T).Name);
                    // Awake 在 AddComponent 时执行，并把自己登记为 _instance
                    T instance = go.AddComponent<T>();
                    // Still null only if the component's Awake did not register it; then it is
                    // registered here.
                    if (_instance == null) {
                        _instance = instance;
                    }
                }
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    protected virtual void Awake()
    {
        if (_instance == null) {
            _instance = this as T;
            _isDestroyed = false;
            DontDestroyOnLoad(gameObject);
        } else if (!ReferenceEquals(_instance, this)) {
            Debug.LogWarning(string.Format("Duplicate singleton {0}, destroy the new one.", typeof(T).Name));
            // Only the component is removed; its GameObject stays.
            Destroy(this);
        }
    }

    protected virtual void OnDestroy()
    {
        if (ReferenceEquals(_instance, this)) {
            _instance = null;
            _isDestroyed = true;
        }
    }
}
