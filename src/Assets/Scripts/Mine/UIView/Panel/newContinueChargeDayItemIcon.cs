/*
 * Shows one reward item as an icon with its localized name, looked up by item id in the item
 * config.
 */
using System;
using Object = UnityEngine.Object;
using Math = System.Math;
using IO = System.IO;
using UnityEngine;

public class newContinueChargeDayItemIcon : MonoBehaviour
{
	public ItemIconInfo item;
	public UILabel itemName;
	

	private void Awake()
	{
		// This only logs in debug builds and does not disable the component.
		if (item == null || itemName == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("newContinueChargeDayItemIcon bind error");
			}
			return;
		}
	}
	
	/// <summary>
	/// Both bound fields and an item config for gift.ItemId must exist, since this method
	/// dereferences them without checks.
	/// </summary>
	public void UpdateItem(ItemInfo gift)
	{
		item.SetItem(gift.ItemId, gift.ItemCount);
		ItemConfig itemConfig = ConfigManager.Instance.Item.GetConfigById(gift.ItemId);
		itemName.text = LanUtil.GetLanStr(itemConfig.ItemName);
	}
}
