/*
 * Registers the inspector-set node positions with the scene manager on Awake, unregisters them on
 * destroy, and draws each node as a small sphere when the object is selected in the editor.
 */
using UnityEngine;

/// <summary>
/// 场景节点配置
/// </summary>
public class SceneNodeConfig : MonoBehaviour
{
    //配置node点
    public Vector3[] nodeList;
    private void Awake()
    {
        if (nodeList.Length == 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Scene node config node list is empty!");
            }
            return;
        }
        Singleton<GameSceneManager>.Instance.SetNodeConfig(this);
    }
    private void OnDestroy()
    {
        GameSceneManager gameScene = Singleton<GameSceneManager>.Instance;
        if (gameScene != null)
        {
            // Clears the registration even when Awake skipped it because the list was empty.
            gameScene.SetNodeConfig(null);
        }
    }

    private void OnDrawGizmosSelected()
    {
        float RADIUS = 0.1f;
        Gizmos.color = Color.white;
        for (int i = 0; i < nodeList.Length; ++i)
        {
            // 画一个球
            Gizmos.DrawSphere(nodeList[i], RADIUS);
        }
    }
}
