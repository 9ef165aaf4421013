/*
 * Shows any number of item rewards by cloning a template icon into a grid as needed and reusing
 * earlier clones. The template itself is the first pooled entry and is hidden in Awake. SetReward
 * fills entries in order, creates more when the list is longer than the pool, and hides the rest.
 * The grid sorts its children by item id through a custom comparer. The close area appears after
 * opening only when EnableCloseTrigger is set, and each close clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 物品奖励显示面板
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class RewardItemPanel : MonoBehaviour
{
    /// <summary>
    /// 自动关闭触发器
    /// </summary>
    public UIEventTrigger closeTrigger;

    /// <summary>
    /// 物品奖励模版
    /// </summary>
    public ItemIconInfo rewardItemTemplate;

    /// <summary>
    /// 物品奖励显示格
    /// </summary>
    public UIGrid grid;

    /// <summary>
    /// 描述
    /// </summary>
    public UILabel lableDescription;

    private OpenClosePanel _selfOpenClosePanel;
    private bool _enableCloseTrigger;
    /// <summary>
    /// Pool of icon instances with the template first; it only grows, never shrinks.
    /// </summary>
    private List<ItemIconInfo> _itemList = new List<ItemIconInfo>();
    /// <summary>
    /// Reused conversion buffer for the ItemInfo overload.
    /// </summary>
    private List<RewardItem> _rewardList = new List<RewardItem>();


    /// <summary>
    /// 开关控制
    /// </summary>
    public OpenClosePanel OpenClosePanel
    {
        get { return _selfOpenClosePanel; }
    }

    /// <summary>
    /// 是否可关闭
    /// </summary>
    public bool EnableCloseTrigger
    {
        get { return _enableCloseTrigger; }
        set { _enableCloseTrigger = value; }
    }

    void Awake()
    {
        // Without these bindings the pool never gets its template, and no handlers or sort are
        // attached.
        if (closeTrigger == null || rewardItemTemplate == null || grid == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenFinishedEvent += OnOpenPanelFinished;
        _selfOpenClosePanel.OnCloseFinishedEvent += OnClosePanelFinished;

        EventDelegate.Add(closeTrigger.onClick, ClosePanel);

        grid.sorting = UIGrid.Sorting.Custom;
        // With custom sorting, the grid orders its children through SortItems.
        grid.onCustomSort += SortItems;

        // Hidden until SetReward uses it, so an empty reward list shows nothing.
        rewardItemTemplate.gameObject.SetActive(false);
        _itemList.Add(rewardItemTemplate);
    }

    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenFinishedEvent -= OnOpenPanelFinished;
            _selfOpenClosePanel.OnCloseFinishedEvent -= OnClosePanelFinished;
        }
    }

    /// <summary>
    /// 打开动画结束回调
    /// </summary>
    private void OnOpenPanelFinished()
    {
        if (_enableCloseTrigger)
        {
            closeTrigger.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 关闭动画结束回调
    /// </summary>
    private void OnClosePanelFinished()
    {
        _enableCloseTrigger = false;
        closeTrigger.gameObject.SetActive(false);
    }

    /// <summary>
    /// 设置显示物品奖励
    /// </summary>
    /// <param name="list"></param>
    /// <param name="decription"></param>
    public void SetReward(List<ItemInfo> list, string decription = null)
    {
        _rewardList.Clear();
        for (int i = 0; i < list.Count; i++)
        {
            ItemInfo item = list[i];
           _rewardList.Add( new RewardItem()
            {
                itemId = item.ItemId,
                itemCount = item.ItemCount
            });
        }
        SetReward(_rewardList, decription);
    }

    public void SetReward(List<RewardItem> itemList,string decription = null)
    {
        Transform gridTransform = grid.transform;
        ItemIconInfo iconItemInfo;
        int i = 0;
        for (; i < itemList.Count;++i)
        {
            RewardItem rewardItem = itemList[i];
            // Reuses a pooled icon when one exists; otherwise it clones the template under the
            // grid at zero local position and unit scale and adds the clone to the pool. E.g. a
            // pool of 1 and 3 rewards creates 2 clones, giving a pool of 3.
            if (i < _itemList.Count)
            {
                iconItemInfo = _itemList[i];
            }
            else
            {
                iconItemInfo = Instantiate<ItemIconInfo>(rewardItemTemplate);
                Transform iconItemTransform = iconItemInfo.transform;
                iconItemTransform.parent = gridTransform;
                iconItemTransform.localPosition = Vector3.zero;
                iconItemTransform.localScale = Vector3.one;
                _itemList.Add(iconItemInfo);
            }
            iconItemInfo.SetItem(IconSystemId.Item, rewardItem.itemId, rewardItem.itemCount);
            iconItemInfo.gameObject.SetActive(true);
        }
        // Hides pooled icons beyond the list; after the pool of 3 above, a later list of 1 hides
        // entries 1 and 2.
        for (; i < _itemList.Count;++i)
        {
            _itemList[i].gameObject.SetActive(false);
        }
        grid.repositionNow = true;

        if (lableDescription != null)
        {
            // A null or empty description clears the label.
            lableDescription.text = !string.IsNullOrEmpty(decription) ? decription : string.Empty;
        }
    }

    /// <summary>
    /// 关闭面板
    /// </summary>
    private void ClosePanel()
    {
        _selfOpenClosePanel.Close();
    }

    /// <summary>
    /// Orders icons by ascending ItemId.
    /// </summary>
    private int SortItems(Transform a, Transform b)
    {
        ItemIconInfo itemA = a.GetComponent<ItemIconInfo>();
        ItemIconInfo itemB = b.GetComponent<ItemIconInfo>();
        return itemA.ItemId.CompareTo(itemB.ItemId);
    }
}
