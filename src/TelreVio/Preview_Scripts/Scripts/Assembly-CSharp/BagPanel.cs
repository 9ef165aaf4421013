/*
 * Shows the bag as rows of up to five items, filtered by the selected category tab. Each toggle
 * change reruns CheckSelectTag and rebuilds the rows when the category differs; opening the panel
 * also rebuilds them. The wrap content recycles ItemGroup rows: OnInitItemList and OnAddItem
 * collect their components, and OnUpdateItem fills the row at a wrap index with the items of a
 * real row index. Item change events either rebuild the rows or patch one shown count in place.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class BagPanel : MonoBehaviour
{
    public UIWrapContent wrapItemGroup;

    public UIButton btnClose;
    public UIScrollView scrollView;

    public UIToggle soulChipToggle;
    public UIToggle breachToggle;
    public UIToggle foodMaterialsToggle;
    public UIToggle fashionToggle;
    public UIToggle otherToggle;

    /// <summary>
    /// Items per row, used both for the row count and when filling each row.
    /// </summary>
    public const int MAX_ROW = 5;

    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Starts on the soul piece category, which matches the toggle switched on in Start.
    /// </summary>
    private ItemBaseType _currentFilterType = ItemBaseType.SoulPiece;

    private List<ItemGroup> _bagItemGroupList = new List<ItemGroup>();

    void Awake()
    {
        if (btnClose == null ||
            wrapItemGroup == null ||
            soulChipToggle == null ||
            breachToggle == null ||
            foodMaterialsToggle == null ||
            fashionToggle == null ||
            otherToggle == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }

            return;
        }

        // Init runs before the OpenClosePanel check, so the button and list callbacks are wired
        // even if that check fails.
        Init();

        _openClosePanel = GetComponent<OpenClosePanel>();
        if (_openClosePanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Component Error: OpenClosePanel should be added.");
            }

            return;
        }
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        ItemMgr itemManager = GameManager.Instance.ItemMgr;
        itemManager.OnItemInfoChangedEvent += OnItemInfoChanged;

    }

    void Start()
    {
        soulChipToggle.value = true;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }

        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChanged;
        }

        if (wrapItemGroup != null)
        {
            wrapItemGroup.onInitializeItem -= OnUpdateItem;
            wrapItemGroup.OnInitItemList -= OnInitItemList;
            wrapItemGroup.OnAddItemEvent -= OnAddItem;
        }
    }

    void Init()
    {
        EventDelegate.Add(btnClose.onClick, OnOpenMainPanel);
        EventDelegate.Add(soulChipToggle.onChange, OnChangeTag);
        EventDelegate.Add(breachToggle.onChange, OnChangeTag);
        EventDelegate.Add(foodMaterialsToggle.onChange, OnChangeTag);
        EventDelegate.Add(fashionToggle.onChange, OnChangeTag);
        EventDelegate.Add(otherToggle.onChange, OnChangeTag);

        wrapItemGroup.onInitializeItem += OnUpdateItem;
        wrapItemGroup.OnInitItemList += OnInitItemList;
        wrapItemGroup.OnAddItemEvent += OnAddItem;
    }

    void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        // The list is fetched again for each row, so every row reads the current items of the
        // category.
        List<ItemInfo> itemList = GameManager.Instance.ItemMgr.GetItemListByType(_currentFilterType);
        _bagItemGroupList[wrapIndex].Init(itemList, realIndex, MAX_ROW);
    }

    void OnInitItemList()
    {
        _bagItemGroupList.Clear();

        List<Transform> items = wrapItemGroup.ItemList;
        for (int i = 0; i < items.Count; i++)
        {
            Transform item = items[i];
            ItemGroup comp = item.GetComponent<ItemGroup>();
            _bagItemGroupList.Add(comp);
        }
    }

    void OnAddItem(Transform item)
    {
        ItemGroup comp = item.GetComponent<ItemGroup>();
        _bagItemGroupList.Add(comp);
    }

    void OnChangeTag()
    {
        ItemBaseType tag = CheckSelectTag();

        // Only a change of category triggers a rebuild.
        if (_currentFilterType != tag)
        {
            _currentFilterType = tag;
            UpdateItems();
        }
    }

    /// <summary>
    /// The first switched-on toggle in this order wins; if none of the first four is on, the Normal
    /// category is returned.
    /// </summary>
    ItemBaseType CheckSelectTag()
    {
        if (soulChipToggle.value)
        {
            return ItemBaseType.SoulPiece;
        }
        else if (breachToggle.value)
        {
            return ItemBaseType.Strengthen;
        }
        else if (foodMaterialsToggle.value)
        {
            return ItemBaseType.Food;
        }
        else if (fashionToggle.value)
        {
            return ItemBaseType.Fashion;
        }

        return ItemBaseType.Normal;
    }

    void UpdateItems()
    {
        List<ItemInfo> itemList = GameManager.Instance.ItemMgr.GetItemListByType(_currentFilterType);
        // The row count rounds up: 12 items give (11 / 5) + 1 = 3 rows and MaxIndex 2. An empty
        // list gives (-1 / 5) + 1 = 1 row, because integer division truncates toward zero.
        int numRow = (itemList.Count - 1) / MAX_ROW + 1;

        // An unchanged row count would leave MaxIndex as it is, so the rows are forced to refresh
        // instead.
        if (wrapItemGroup.MaxIndex == numRow - 1)
        {
            wrapItemGroup.ForceUpdateItemList();
        }
        else
        {
            wrapItemGroup.MaxIndex = numRow - 1;
        }
    }

    public void OnOpenMainPanel()
    {
        var uiMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (uiMgr != null)
        {
            uiMgr.ClosePanel(PanelType.BagPanel);
        }
    }

    void OnPanelOpenStart(object param)
    {
        UpdateItems();
    }

    void OnItemInfoChanged(ItemInfo item, int oldCount)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        ItemConfig itemConfig = ConfigManager.Instance.Item.GetConfigById(item.ItemId);
        ItemBaseType baseType = (ItemBaseType) itemConfig.ItemBaseType;
        // Changes to items of other categories leave the display untouched.
        if (_currentFilterType != baseType)
        {
            return;
        }

        // A count of zero rebuilds all rows; any other count only patches the shown count of the
        // first icon with that id.
        if (item.ItemCount == 0)
        {
            UpdateItems();
        }
        else
        {
            UpdateItemGroup(item.ItemId, item.ItemCount);
        }
    }

    void UpdateItemGroup(int itemId, int itemCount)
    {
        // Stops at the first row that holds an icon with this id.
        for (var i = 0; i < _bagItemGroupList.Count; i++)
        {
            if (_bagItemGroupList[i].UpdateItem(itemId, itemCount))
            {
                break;
            }
        }
    }
}
