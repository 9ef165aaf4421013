/*
 * Declares a serializable holder for one lane's start Transform.
 */
using UnityEngine;

/// <summary>
/// 主场景里摆放玩家角色的场景：各条路线(站位)的出发位置。
/// </summary>
public class ArenaScene : MonoBehaviour
{
    [System.Serializable]
    public class LocationInfo
    {
        public Transform location; // 出发位置，没有时在原点
    }
}
