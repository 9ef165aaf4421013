/*
 * Carries the special-offer shop items as one list: Serialize writes a short count followed by
 * each item bean, and Deserialize reads them back in that order, appending each to _items.
 */
using System.IO;
using System.Collections.Generic;

public class ResSpecialShopInfoMessage : Message {
	private List<ShopItemInfo> _items = new List<ShopItemInfo>(); // 上架的特惠商品
	public ResSpecialShopInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		// The count is written as a short, so the list can hold at most 32767 items.
		SerializeUtils.WriteShort(stream, (short)_items.Count);
		foreach (ShopItemInfo i__items in _items) {
			SerializeUtils.WriteBean(stream, i__items);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		int _items_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _items_length; i++) {
			_items.Add(SerializeUtils.ReadBean<ShopItemInfo>(stream));
		}
	}

	public List<ShopItemInfo> GetItems() {
		return _items;
	}
	public void SetItems(List<ShopItemInfo> items) {
		_items = items;
	}

	public override int GetId() {
		return 284101;
	}
}
