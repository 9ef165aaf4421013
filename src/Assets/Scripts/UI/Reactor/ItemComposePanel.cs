/*
 * Lets the player choose how many of one item to compose and shows the materials that amount
 * needs. SetComposeItem sets the item, resets the count to 1 and takes the cap from ReactorMgr.
 * UpdateComposeInfo then redraws the material icons, result icon, count label and slider from
 * ItemComposeConfig. The slider and the plus and minus buttons all change _composeCount and
 * redraw, and OnCompose checks the stack limit before sending the request through ReactorMgr.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class ItemComposePanel : MonoBehaviour
{
    public List<ItemIconInfo> materialItemList;
    public ItemIconInfo composeItem;
    public UILabel composeCountLab;
    public UISlider composeCountSlider;
    public UIButton addCountBtn;
    public UIButton reduceCountBtn;
    public UIButton composeBtn;

    private int _composeCount;
    private int _maxComposeCount;
    private int _composeItemId;

    void Awake()
    {
        if (composeItem == null
            || composeCountLab == null
            || composeCountSlider == null
            || addCountBtn == null
            || reduceCountBtn == null
            || composeBtn == null)
        {
            if (Global.DEBUG) Debug.LogWarning("ItemComposePanel bind error");
            return;
        }

        EventDelegate.Add(composeCountSlider.onChange, OnSlider);
        EventDelegate.Add(addCountBtn.onClick, OnAddCount);
        EventDelegate.Add(reduceCountBtn.onClick, OnReduceCount);
        EventDelegate.Add(composeBtn.onClick, OnCompose);
    }

    public void SetComposeItem(int itemId)
    {
        _composeItemId = itemId;
        _composeCount = 1;
        // The cap is at least 1 even when nothing can be made, so the slider division in
        // UpdateComposeInfo never divides by zero.
        _maxComposeCount = Mathf.Max(1, ReactorMgr.GetMaxComposeCount(_composeItemId));
        UpdateComposeInfo();
    }

    void UpdateComposeInfo()
    {
        // Does nothing until an item has been set.
        if (_composeItemId == 0) return;

        ItemComposeConfig composeConfig = ConfigManager.Instance.ItemComposeConfig.GetConfigById(_composeItemId);
        if (composeConfig == null) return;

        int needItemCount = composeConfig.SynthesisNeedItem.Length;
        RewardItem[] needItems = composeConfig.SynthesisNeedItem;
        // Material slots beyond the recipe's entries are hidden. Each shown slot needs its
        // per-unit amount times the count; for example, 3 per item at count 4 shows 12.
        for (int i = 0; i < materialItemList.Count; i++)
        {
            if (i < needItemCount)
            {
                materialItemList[i].gameObject.SetActive(true);
                materialItemList[i].SetItemEx(needItems[i].itemId, needItems[i].itemCount * _composeCount);
            }
            else
            {
                materialItemList[i].gameObject.SetActive(false);
            }
        }

        composeItem.SetItem(_composeItemId, _composeCount);
        composeCountLab.text = _composeCount.ToString();
        // The slider position is the count over the cap; for example, 2 of 8 gives 0.25.
        composeCountSlider.value = (float)_composeCount / _maxComposeCount;
    }

    void OnSlider()
    {
        // Maps the slider back to a count, rounded to the nearest whole number and never below 1;
        // for example, 0.3 with a cap of 8 gives 2.4, which rounds to 2.
        _composeCount = Mathf.Max(1, Mathf.RoundToInt(composeCountSlider.value * _maxComposeCount));
        UpdateComposeInfo();
    }

    void OnAddCount()
    {
        if (_composeCount == _maxComposeCount) return;

        _composeCount++;
        UpdateComposeInfo();
    }

    void OnReduceCount()
    {
        if (_composeCount <= 1) return;

        _composeCount--;
        UpdateComposeInfo();
    }

    void OnCompose()
    {
        GameManager gameMgr = GameManager.Instance;
        // The request is blocked when the composed amount would exceed the item's held limit. A
        // false return from ReqReactor shows a failure tip instead.
        if (gameMgr.ItemMgr.IsExceedMaxCount(_composeItemId, _composeCount))
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(103203));
        }
        else
        {
            if (!gameMgr.ReactorMgr.ReqReactor(ReactorType.Compose, _composeItemId, _composeCount))
            {
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(103202));
            }
        }
    }

    public int ComposeItemId
    {
        get
        {
            return _composeItemId;
        }
    }
}
