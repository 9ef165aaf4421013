/*
 * Sends a list of ItemInfo beans as a short count followed by each bean; there are no other
 * fields.
 */
using System.Collections.Generic;
using System.IO;

public class ResItemChangeMessage : Message {
	private List<ItemInfo> _itemInfo = new List<ItemInfo>(); // 数量变化了的道具(变化后的数量, 0为没有了)
	public ResItemChangeMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_itemInfo.Count);
		foreach (ItemInfo i__itemInfo in _itemInfo) {
			SerializeUtils.WriteBean(stream, i__itemInfo);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Beans are appended after any already in the list, so a reused instance keeps old
		// entries. A negative count yields none.
		int _itemInfo_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _itemInfo_length; i++) {
			_itemInfo.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public List<ItemInfo> GetItemInfo() {
		return _itemInfo;
	}
	public void SetItemInfo(List<ItemInfo> itemInfo) {
		_itemInfo = itemInfo;
	}

	public override int GetId() {
		return 129102;
	}
}
