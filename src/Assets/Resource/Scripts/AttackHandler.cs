/*
 * Switches an actor's attack collider objects on and off, looking them up in the serialized list
 * by object name or by index. It remembers which objects are on, so ClearAttack can turn them all
 * off.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色的攻击框(挂在角色节点下的攻击碰撞体)：动画事件按名字(AddAttackInstance)
/// 或按序号(AddAttackInstanceV2)打开攻击框，RemoveAttack 关闭，动作结束时 ClearAttack 全部关闭。
/// </summary>
public class AttackHandler : MonoBehaviour {

    [SerializeField]
    private List<GameObject> _attackList = new List<GameObject>();

    /// <summary>
    /// Holds each active object once; only objects turned on through AddAttack are tracked here.
    /// </summary>
    private List<GameObject> _activeAttackList = new List<GameObject>();

    public void AddAttack(string name) {
        Activate(FindAttack(name), name);
    }

    public void AddAttack(int id) {
        Activate(FindAttack(id), id);
    }

    public void RemoveAttack(string name) {
        Deactivate(FindAttack(name));
    }

    public void RemoveAttack(int id) {
        Deactivate(FindAttack(id));
    }

    public void ClearAttack() {
        for (int i = 0; i < _activeAttackList.Count; ++i) {
            GameObject attack = _activeAttackList[i];
            // Destroyed entries are skipped but still removed from the list by the Clear below.
            if (attack != null) {
                attack.SetActive(false);
            }
        }
        _activeAttackList.Clear();
    }

    private GameObject FindAttack(string name) {
        for (int i = 0; i < _attackList.Count; ++i) {
            GameObject attack = _attackList[i];
            // When names repeat, the first object with a matching name wins.
            if (attack != null && attack.name == name) {
                return attack;
            }
        }
        return null;
    }

    private GameObject FindAttack(int id) {
        // An out-of-range index gives null, which Activate reports in debug builds and Deactivate
        // ignores.
        if (id < 0 || id >= _attackList.Count) {
            return null;
        }
        return _attackList[id];
    }

    private void Activate(GameObject attack, object key) {
        if (attack == null) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("{0}: attack {1} not found!", gameObject.name, key));
            }
            return;
        }
        attack.SetActive(true);
        // The Contains check keeps repeated AddAttack calls from adding duplicates.
        if (!_activeAttackList.Contains(attack)) {
            _activeAttackList.Add(attack);
        }
    }

    private void Deactivate(GameObject attack) {
        if (attack == null) {
            return;
        }
        attack.SetActive(false);
        _activeAttackList.Remove(attack);
    }
}
