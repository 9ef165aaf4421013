/*
 * Lets the player choose how many of one item to break down and shows what they will receive.
 * SetDecomposeItem fixes the item, caps the count at the number held (at least 1), and builds the
 * description from ItemDecomposeConfig and both item names. UpdateDecomposeInfo then works out the
 * received amount and redraws the icons, label and slider. The slider and buttons adjust the
 * count, and OnDecompose checks the received item's limit before sending the request through
 * ReactorMgr.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class ItemDecomposePanel : MonoBehaviour
{
    public ItemIconInfo materialItem;
    public ItemIconInfo decomposeTargetItem;
    public UILabel decomposeDescLab;
    public UILabel decomposeCountLab;
    public UISlider decomposeSlider;
    public UIButton addCountBtn;
    public UIButton reduceCountBtn;
    public UIButton decomposeBtn;

    private int _decomposeCount;
    private int _maxDecomposeCount;
    private int _decomposeItemId;

    /// <summary>
    /// The result item and amount are kept from the last redraw, so OnDecompose can check the limit
    /// for what will be received.
    /// </summary>
    private int _newItemId;
    private int _newCount;

    void Awake()
    {
        if (materialItem == null
            || decomposeTargetItem == null
            || decomposeDescLab == null
            || decomposeCountLab == null
            || decomposeSlider == null
            || addCountBtn == null
            || reduceCountBtn == null
            || decomposeBtn == null)
        {
            if (Global.DEBUG) Debug.LogWarning("ItemDecomposePanel bind error");
            return;
        }

        EventDelegate.Add(decomposeSlider.onChange, OnSlider);
        EventDelegate.Add(addCountBtn.onClick, OnAddCount);
        EventDelegate.Add(reduceCountBtn.onClick, OnReduceCount);
        EventDelegate.Add(decomposeBtn.onClick, OnDecompose);
    }

    public void SetDecomposeItem(int itemId)
    {
        _decomposeItemId = itemId;
        _decomposeCount = 1;
        // At most the number the player holds can be broken down; the floor of 1 keeps the slider
        // division from dividing by zero.
        _maxDecomposeCount = Mathf.Max(1, GameManager.Instance.ItemMgr.GetItemCount(itemId));

        ConfigManager cfgMgr = ConfigManager.Instance;
        ItemDecomposeConfig dnConfig = cfgMgr.ItemDecomposeConfig.GetConfigById(_decomposeItemId);
        _newItemId = dnConfig.DecompositionReceiveItem.itemId;
        string itemName1 = LanUtil.GetLanStr(cfgMgr.Item.GetConfigById(_decomposeItemId).ItemName);
        string itemName2 = LanUtil.GetLanStr(cfgMgr.Item.GetConfigById(dnConfig.DecompositionReceiveItem.itemId).ItemName);
        decomposeDescLab.text = string.Format(LanUtil.GetLanStr(103201), itemName1, dnConfig.DecompositionReceiveItem.itemCount, itemName2);

        UpdateDecomposeInfo();
    }

    void UpdateDecomposeInfo()
    {
        ItemDecomposeConfig config = ConfigManager.Instance.ItemDecomposeConfig.GetConfigById(_decomposeItemId);
        if (config == null) return;

        // The received amount is the count times the per-item yield; for example, breaking down 3
        // items that each give 5 yields 15.
        _newCount = _decomposeCount * config.DecompositionReceiveItem.itemCount;
        decomposeTargetItem.SetItem(config.DecompositionReceiveItem.itemId, _newCount);
        decomposeCountLab.text = _decomposeCount.ToString();
        materialItem.SetItemEx(_decomposeItemId, _decomposeCount);
        // The slider position is the count over the held amount; for example, 3 of 12 gives 0.25.
        decomposeSlider.value = (float)_decomposeCount / _maxDecomposeCount;
    }

    void OnSlider()
    {
        // Same rounding as the compose panel, never below 1; for example, 0.5 with 7 held gives
        // 3.5, which rounds to 4.
        _decomposeCount = Mathf.Max(1, Mathf.RoundToInt(decomposeSlider.value * _maxDecomposeCount));
        UpdateDecomposeInfo();
    }

    void OnAddCount()
    {
        if (_decomposeCount == _maxDecomposeCount) return;

        _decomposeCount++;
        UpdateDecomposeInfo();
    }

    void OnReduceCount()
    {
        if (_decomposeCount <= 1) return;

        _decomposeCount--;
        UpdateDecomposeInfo();
    }

    void OnDecompose()
    {
        GameManager gameMgr = GameManager.Instance;
        // The check is against the received item's limit, not the item being consumed.
        if (gameMgr.ItemMgr.IsExceedMaxCount(_newItemId, _newCount))
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(103203));
        }
        else
        {
            if (!gameMgr.ReactorMgr.ReqReactor(ReactorType.Decompose, _decomposeItemId, _decomposeCount))
            {
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(103202));
            }
        }
    }

    public int DecomposeItemId
    {
        get
        {
            return _decomposeItemId;
        }
    }
}
