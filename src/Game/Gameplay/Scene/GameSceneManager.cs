/*
 * Singleton that holds the camera to use for the scene and the scene's node config. MainCamera
 * falls back to Camera.main whenever ActiveCamera is null, so setting it back to null restores the
 * default.
 */
using UnityEngine;

/// <summary>
/// 战斗场景：当前使用的相机(戏剧播放时由 SetActiveCamera 登记其相机，否则为主相机)和场景的节点配置(SceneNodeConfig)
/// </summary>
public class GameSceneManager : Singleton<GameSceneManager>
{
    private Camera _activeCamera;
    private SceneNodeConfig _nodeConfig;

    public Camera ActiveCamera
    {
        get { return _activeCamera; }
        set { _activeCamera = value; }
    }

    public Camera MainCamera
    {
        // Unity's overloaded null check also treats a destroyed camera as null, so a destroyed
        // active camera falls back too.
        get { return _activeCamera != null ? _activeCamera : Camera.main; }
    }

    public void SetNodeConfig(SceneNodeConfig nodeConfig)
    {
        _nodeConfig = nodeConfig;
    }
}
