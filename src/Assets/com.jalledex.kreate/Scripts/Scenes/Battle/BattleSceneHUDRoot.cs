/*
 * Pools the overhead titles of other players in battle. Getting a title reuses a pooled one or
 * creates one under this object, and releasing it hides it and puts it back in the pool.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 战斗场景的HUD根节点：缓存其他玩家的头顶标题
/// </summary>
public class BattleSceneHUDRoot : SceneSingleton<BattleSceneHUDRoot> {
    public GameObject playerTittlePrefab;
    private GameObject _cachedGo;

    private List<GameObject> _playerTittleList = new List<GameObject>();

    protected override void Awake() {
        base.Awake();

        if (playerTittlePrefab == null) {
            if (Global.DEBUG) {
                Debug.LogError(
                    string.Format(
                        "BattleSceneHUDRoot component not bind!:{0}",
                        ComponentUtil.GetFullPrefabHierarchy(gameObject.transform)
                    )
                );
            }
        }

        // Cached as the parent for newly created titles.
        _cachedGo = this.gameObject;
    }

    public GameObject GetPlayerTittle() {
        GameObject tittle = null;
        if (_playerTittleList.Count > 0) {
            tittle = _playerTittleList[0];
            _playerTittleList.RemoveAt(0);
        } else {
            tittle = GameObject.Instantiate(playerTittlePrefab) as GameObject;
            NGUITools.AttachChild(_cachedGo, tittle);
        }

        tittle.SetActive(true);
        return tittle;
    }

    public void ReleasePlayerTittle(GameObject tittle) {
        tittle.SetActive(false);
        // The pool keeps no record of titles handed out, so each title should come back exactly
        // once, from the caller that got it.
        _playerTittleList.Add(tittle);
    }
}
