/*
 * Keeps a pool of link items for a horizontal grid. The template itself is the first pooled item,
 * extra items are cloned from it on demand, and unused items are hidden rather than destroyed.
 * Init fills one item per target and then repositions the grid.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class CampLinkGroup : MonoBehaviour
{
    public UIGrid linkGrid;
    public StrategyLinkItem templateLink;

    private List<StrategyLinkItem> _linkList = new List<StrategyLinkItem>();

    void Awake()
    {
        if (linkGrid == null || templateLink == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("linkGrid component not bind!");
            }
        }

        _linkList.Add(templateLink);
    }

    public void Init(List<TextTargetSystem> linkList)
    {
        int linkCount = linkList.Count;
        int i = 0;
        for (; i < linkCount; i++)
        {
            StrategyLinkItem item = GetItemIcon(i);
            TextTargetSystem target = GetTargetSystem(linkList[i]);
            item.UpdateLinkInfo(target);
        }

        // i continues from linkCount, so every pooled item past the targets is deactivated; an
        // empty list hides the template too.
        for (; i < _linkList.Count; i++)
        {
            _linkList[i].gameObject.SetActive(false);
        }

        linkGrid.sorting = UIGrid.Sorting.Horizontal;
        linkGrid.Reposition();
    }

    TextTargetSystem GetTargetSystem(TextTargetSystem target)
    {
        // For systemType 4, param1 is replaced with Mission.GetLastLevelDifficultId(Normal). A new
        // object is built, so the caller's entry stays unchanged.
        if (target.systemType == 4) // 副本特殊处理
        {
         return new TextTargetSystem(){systemType = target.systemType, param1 = Singleton<GameManager>.Instance.Mission.GetLastLevelDifficultId(LevelDifficulty.Normal), param2 = target.param2, param3 = target.param3, param4 = target.param4};
        }

        return target;
    }

    StrategyLinkItem GetItemIcon(int index)
    {
        StrategyLinkItem item = null;
        if (index < _linkList.Count)
        {
            item = _linkList[index];
        }
        else
        {
            Transform t = templateLink.transform;
            // Clones take the template's parent and scale so the grid lays them out beside it.
            item = (StrategyLinkItem)Instantiate(templateLink, t.position, t.rotation);
            item.transform.parent = t.parent;
            item.transform.localScale = t.localScale;
            _linkList.Add(item);
        }
        item.gameObject.SetActive(true);
        return item;
    }
}
