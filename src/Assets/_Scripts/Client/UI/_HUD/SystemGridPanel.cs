/*
 * Keeps a grid of system buttons laid out as buttons lock or unlock. It works with either a UIGrid
 * or a UIGridSpec, preferring UIGrid, and sorts alphabetically. It repositions when the panel
 * opens, or when a child button's lock state changes while the panel is open.
 */
#region using

using System.Collections.Generic;
using UnityEngine;

#endregion

public class SystemGridPanel : MonoBehaviour
{
    public UIGrid systemGrid;
    public UIGridSpec systemGridSpec;

    private OpenClosePanel _openClosePanel;
    private List<SystemButton> _systemButtonList = new List<SystemButton>();

    private void Awake()
    {
        // Gives up only when both grids are missing; either one is enough.
        if (systemGrid == null && systemGridSpec == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("SystemGridRefreshController component not bind!");
            }
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        if (_openClosePanel == null && Global.DEBUG)
        {
            Debug.LogWarning("OpenClosePanel not bind properly!");
        }
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        if (systemGrid != null)
        {
            systemGrid.GetComponentsInChildren(_systemButtonList);
            systemGrid.sorting = UIGrid.Sorting.Alphabetic;
        }
        else
        {
            systemGridSpec.GetComponentsInChildren(_systemButtonList);
            systemGridSpec.sorting = UIGridSpec.Sorting.Alphabetic;
        }

        // Buttons are collected once in Awake, so only those present then are watched.
        for (int index = 0; index < _systemButtonList.Count; index++)
        {
            _systemButtonList[index].OnSystemLockStateChangeEvent += OnSystemLockStateChange;
        }
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }

    private void OnPanelStartOpen(object param)
    {
        RepositionGrid();
    }

    private void OnSystemLockStateChange()
    {
        //在关闭状态，则需等打开时，才刷新Grid
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        RepositionGrid();
    }

    private void RepositionGrid()
    {
        if (systemGrid != null)
        {
            systemGrid.Reposition();
        }
        else
        {
            systemGridSpec.Reposition();
        }
    }
}
