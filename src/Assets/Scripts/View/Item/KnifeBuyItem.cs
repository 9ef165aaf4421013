/*
 * One purchase option: UpdateRankInfo stores a cost and its index and shows the cost icon, a click
 * raises SelectEvent with those stored values, and ChangeSpr shows or hides the selected sprite.
 */
using UnityEngine;

/// <summary>
/// 刀魂皮肤的一种购买方式(花费的道具)：点选时发出 SelectEvent(花费, 序号)，选中的显示选中图
/// </summary>
public class KnifeBuyItem : MonoBehaviour
{
    public ItemIconInfo costIcon;
    public UIButton selectBtn;
    public UISprite selectedSprite;

    private ItemInfo _info;
    private int _index;

    public event Callback<ItemInfo, int> SelectEvent;

    private void Awake()
    {
        if (costIcon == null || selectBtn == null || selectedSprite == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("KnifeBuyItem bind error");
            }
        }
        // Registration happens even when the bind check above fails.
        EventDelegate.Add(selectBtn.onClick, OnSelectBtnClick);
    }

    public void UpdateRankInfo(ItemInfo info, int index)
    {
        _info = info;
        _index = index;
        costIcon.SetItem(info.ItemId, info.ItemCount);
    }

    /// <summary>isNormal：未选中</summary>
    public void ChangeSpr(bool isNormal)
    {
        selectedSprite.gameObject.SetActive(!isNormal);
    }

    void OnSelectBtnClick()
    {
        if (SelectEvent != null)
        {
            // Before UpdateRankInfo runs, this sends a null info and index 0.
            SelectEvent(_info, _index);
        }
    }
}
