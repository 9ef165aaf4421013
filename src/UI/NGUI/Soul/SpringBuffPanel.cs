/*
 * Lists hot-spring buffs from HotSpringMgr as icons, reusing a pool that starts with the hidden
 * template and grows by cloning it. The list refreshes on enable, and also when a time-limited
 * global buff changes while the panel is visible. Items are laid out by the grid. The table uses a
 * custom sort that puts the grid's transform first, and a delayed timer asks the table to
 * reposition.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpringBuffPanel : MonoBehaviour
{
    //Grid is deprecated for Table can reset position after reposition
    public UITable buffTable;
    public UIGrid buffGrid;
    public SpringBuffItem templateBuff;
    public float tableRepositionDelay = 0.1f;
    /// <summary>
    /// Index i holds the item for buffList[i]. Entry 0 is the template itself, so the template
    /// shows the first buff.
    /// </summary>
    private List<SpringBuffItem> _springBuffList = new List<SpringBuffItem>();

    private void Awake()
    {
        if (buffGrid == null || templateBuff == null)
        {
            if (Global.DEBUG)
                Debug.LogError("SpringBuffPanel component not bind!");
        }
        templateBuff.gameObject.SetActive(false);
        _springBuffList.Add(templateBuff);
        buffTable.sorting = UITable.Sorting.Custom;
        buffTable.onCustomSort += SortGrid;
        // Removed again in OnDestroy, where the GameManager null check covers the case where the
        // manager is already gone.
        GameManager.Instance.BuffMgr.OnGlobalBuffChangedEvent += OnGlobalBuffChanged;
    }

    private void OnDestroy()
    {
        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.BuffMgr.OnGlobalBuffChangedEvent -= OnGlobalBuffChanged;
        }
    }

    //a bath taken while the panel shows
    private void OnGlobalBuffChanged(GlobalBuffUpdateType type, bool isTimeLimited)
    {
        // Changes that are not time-limited, and changes while the panel is hidden, are ignored;
        // OnEnable refreshes the list anyway when the panel next shows.
        if (isTimeLimited && gameObject.activeInHierarchy)
        {
            UpdateSpringBuff();
        }
    }

    //TableReposition
    private void TableReposition()
    {
        buffTable.repositionNow = true;
    }

    //default To front
    private int SortGrid(Transform left, Transform right)
    {
        //用Table排序会因为子对象偏移值加起来导致第一个对象并不在0.0.0 所以重设SortTable到第一位
        return left == buffGrid.transform ? -1 : 1;
    }

    private void OnEnable()
    {
        UpdateSpringBuff();
        // The table reposition is deferred by tableRepositionDelay, measured in unscaled time, so
        // the delay does not depend on the time scale.
        TimerEventMgr.Instance.Add(tableRepositionDelay, TableReposition, 10, TimeType.Unscaled);
    }

    private void UpdateSpringBuff()
    {
        SpringBuffItem curSpringBuff;
        List<BuffInfo> buffList = GameManager.Instance.HotSpringMgr.SpringBuffList;

        int buffCnt = buffList.Count;
        for (int i = 0; i < buffCnt; i++)
        {
            BuffInfo buffInfo = buffList[i];
            if (i < _springBuffList.Count)
            {
                curSpringBuff = _springBuffList[i];
            }
            else
            {
                Transform buffTrans = templateBuff.transform;
                // Clones go under the template's parent with its position, rotation and scale, so
                // the grid lays them out alongside it.
                curSpringBuff = Instantiate(templateBuff, buffTrans.position, buffTrans.rotation) as SpringBuffItem;
                curSpringBuff.transform.parent = buffTrans.parent;
                curSpringBuff.transform.localScale = buffTrans.localScale;
                _springBuffList.Add(curSpringBuff);
            }
            curSpringBuff.SetBuff(buffInfo);
            curSpringBuff.gameObject.SetActive(true);
        }

        buffCnt = _springBuffList.Count;
        // Pooled items beyond the current buff count are hidden rather than destroyed, so the next
        // refresh can reuse them.
        for (int i = buffList.Count; i < buffCnt; i++)
        {
            _springBuffList[i].gameObject.SetActive(false);
        }

        // With no buffs, the grid itself is hidden as well.
        if (buffList.Count == 0)
        {
            buffGrid.gameObject.SetActive(false);
            return;
        }
        buffGrid.gameObject.SetActive(true);
        buffGrid.repositionNow = true;
    }
}
