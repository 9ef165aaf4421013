/*
 * Keeps an indexed list of transforms that can be shown or hidden together, looked up by name, or
 * filled in at runtime by index. Toggling and lookup both skip null entries.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 面板上的一组特定节点(如引导要显示的组件)：可按名字取，整体显示/隐藏，或在运行时指定第 index 个
/// </summary>
public class SpecTransformList : MonoBehaviour
{
    public List<Transform> transformList = new List<Transform>();

    public void SetTransformEnable(bool enable)
    {
        for (int i = 0; i < transformList.Count; ++i)
        {
            Transform t = transformList[i];
            if (t != null)
            {
                t.gameObject.SetActive(enable);
            }
        }
    }

    public Transform GetTransform(string name)
    {
        for (int i = 0; i < transformList.Count; ++i)
        {
            Transform t = transformList[i];
            // Returns the first non-null entry whose name matches, or null when none does.
            if (t != null && t.name == name)
            {
                return t;
            }
        }
        return null;
    }

    public void SetTransform(Transform trans, int index)
    {
        // Pads the list with nulls until index is valid. For example, count 2 and index 4 adds
        // three nulls, then stores trans at 4.
        while (transformList.Count <= index)
        {
            transformList.Add(null);
        }
        transformList[index] = trans;
    }
}
