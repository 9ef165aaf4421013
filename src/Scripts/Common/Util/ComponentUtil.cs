/*
 * Offers static helpers for Unity transforms. One collects a component from the direct children,
 * one finds the first tagged descendant depth first, and one builds a node's full path from the
 * root for error messages.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 组件与层级查找工具。
/// </summary>
public static class ComponentUtil
{
    /// <summary>
    /// 找出 parent 的直接子节点（只找一层，包括未激活的）上的 T 组件，加到 list 中
    /// </summary>
    public static void FindComponentInChildrenBydeep1<T>(Transform parent, ref List<T> list) where T : Component
    {
        // A null list is created, and ref hands the new list back to the caller. Otherwise results
        // are appended after the existing items.
        if (list == null) {
            list = new List<T>();
        }
        for (int i = 0; i < parent.childCount; ++i) {
            // Children without a T component are skipped, so the list may be shorter than
            // childCount.
            T component = parent.GetChild(i).GetComponent<T>();
            if (component != null) {
                list.Add(component);
            }
        }
    }

    /// <summary>
    /// 在 root 的子孙节点中（深度优先）找第一个标签为 tag 的节点，找不到返回 null
    /// </summary>
    public static Transform FindChildWithTag(string tag, Transform root)
    {
        // The search is depth first: a match deep in an earlier child wins over a later sibling.
        // The root itself is never checked against the tag.
        for (int i = 0; i < root.childCount; ++i) {
            Transform child = root.GetChild(i);
            if (child.CompareTag(tag)) {
                return child;
            }
            Transform found = FindChildWithTag(tag, child);
            if (found != null) {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// 节点从根开始的完整路径，如 "UI Root/MainPanel/Button"，用于报错时定位 prefab 中的节点
    /// </summary>
    public static string GetFullPrefabHierarchy(Transform transform)
    {
        if (transform == null) {
            return string.Empty;
        }
        StringBuilder sb = new StringBuilder(transform.name);
        for (Transform parent = transform.parent; parent != null; parent = parent.parent) {
            // Each ancestor is put in front of the path with a slash. Example: Button under
            // MainPanel under UI Root gives "UI Root/MainPanel/Button".
            sb.Insert(0, '/').Insert(0, parent.name);
        }
        return sb.ToString();
    }
}
