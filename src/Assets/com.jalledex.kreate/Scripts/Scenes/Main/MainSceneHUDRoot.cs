/*
 * Keeps three reuse pools of HUD objects under this object: speech bubbles, player titles and NPC
 * titles. Each Get call takes the oldest pooled object or, when its pool is empty, instantiates
 * the matching prefab and parents it here with NGUITools.AttachChild, then activates it. The
 * matching Release call deactivates the object and appends it to the pool. Handed-out objects are
 * not tracked, so callers own them until they release them.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainSceneHUDRoot : SceneSingleton<MainSceneHUDRoot> {
    /// <summary>
    /// 瀵硅瘽妗唒refab
    /// </summary>
    public GameObject bubblePrefab;
    /// <summary>
    /// Set in Awake and used as the parent for every newly instantiated object.
    /// </summary>
    private GameObject _cachedGo;
    public GameObject npcTittlePrefab;
    public GameObject playerTittlePrefab;

    /// <summary>
    /// Pools hold only released, inactive objects; an object returned by a Get call is in no list
    /// until it is released again.
    /// </summary>
    private List<GameObject> _npcTittleList = new List<GameObject>();
    private List<GameObject> _playerTittleList = new List<GameObject>();

    // 瀵硅瘽妗嗙~瀛樻睜
    private List<GameObject> _bubbleList = new List<GameObject>();

    protected override void Awake() {
        base.Awake();

        // Missing prefab bindings are only logged, and only in debug builds; Awake carries on
        // either way.
        if (npcTittlePrefab == null || playerTittlePrefab == null || bubblePrefab == null) {
            if (Global.DEBUG) {
                Debug.LogError(
                    string.Format(
                        "MainSceneHUDRoot component not bind!:{0}",
                        ComponentUtil.GetFullPrefabHierarchy(gameObject.transform)
                    )
                );
            }
        }

        _cachedGo = this.gameObject;
    }

    /// <summary>
    /// Reuse is first-in-first-out: after releasing A then B, GetBubble returns A and the pool
    /// still holds B.
    /// </summary>
    public GameObject GetBubble() {
        GameObject bubble = null;
        if (_bubbleList.Count > 0) {
            bubble = _bubbleList[0];
            _bubbleList.RemoveAt(0);
        } else {
            bubble = GameObject.Instantiate(bubblePrefab) as GameObject;
            NGUITools.AttachChild(_cachedGo, bubble);
        }

        bubble.SetActive(true);
        return bubble;
    }

    /// <summary>
    /// Appending to the end means this object is reused only after every bubble released before it.
    /// </summary>
    public void ReleaseBubble(GameObject bubble) {
        bubble.SetActive(false);
        _bubbleList.Add(bubble);
    }

    /// <summary>
    /// Same pooling as GetBubble, drawing on the player title pool and prefab.
    /// </summary>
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
        _playerTittleList.Add(tittle);
    }

    /// <summary>
    /// Same pooling as GetBubble, drawing on the NPC title pool and prefab.
    /// </summary>
    public GameObject GetNpcTittle() {
        GameObject tittle = null;
        if (_npcTittleList.Count > 0) {
            tittle = _npcTittleList[0];
            _npcTittleList.RemoveAt(0);
        } else {
            tittle = GameObject.Instantiate(npcTittlePrefab) as GameObject;
            NGUITools.AttachChild(_cachedGo, tittle);
        }

        tittle.SetActive(true);
        return tittle;
    }

    public void ReleaseNpcTittle(GameObject tittle) {
        tittle.SetActive(false);
        _npcTittleList.Add(tittle);
    }
}
