/*
 * Forwards pause and resume calls to a UIGridSpec. When none is assigned, the Grid getter walks up
 * from the direct parent and caches the first grid it finds in the grid field.
 */
using UnityEngine;

/// <summary>
/// 挂在 UIGridSpec 的子节点上：子节点显示时可暂停所在网格的延迟排列(如展示抽到的武将)，之后再继续
/// </summary>
public class UIGridSpecControl : MonoBehaviour
{
    public UIGridSpec grid;                     //不绑定时取所在的(父节点上的)网格

    public UIGridSpec Grid
    {
        get
        {
            for (Transform t = transform.parent; grid == null && t != null; t = t.parent)
            {
                grid = t.GetComponent<UIGridSpec>();
            }
            return grid;
        }
    }

    /// <summary>
    /// 暂停网格的排列，time 秒后继续；time 小于 0 时一直暂停到 ResumeReposition
    /// </summary>
    public void PauseReposition(float time)
    {
        Grid.PauseReposition(time);
    }

    public void ResumeReposition()
    {
        Grid.ResumeReposition();
    }
}
