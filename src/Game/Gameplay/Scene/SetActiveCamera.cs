/*
 * Publishes this object's camera as the scene manager's active camera while the component is
 * enabled, and sets it to null on disable.
 */
using UnityEngine;

/// <summary>
/// 用来记录当前戏剧播放所使用的相机
/// </summary>
[RequireComponent(typeof(Camera))]
public class SetActiveCamera : MonoBehaviour
{
    private Camera _camera;

    private void Awake()
    {
        _camera = GetComponent<Camera>();
    }

    private void OnEnable()
    {
        Singleton<GameSceneManager>.Instance.ActiveCamera = _camera;
    }

    private void OnDisable()
    {
        Singleton<GameSceneManager>.Instance.ActiveCamera = null;
    }
}
