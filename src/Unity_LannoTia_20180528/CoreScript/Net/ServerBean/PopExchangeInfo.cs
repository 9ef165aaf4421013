/*
 * Carries one pop-score exchange entry as four ints followed by a short-counted list of ItemInfo
 * beans. Serialize and Deserialize use one fixed order, so both ends of the stream agree on the
 * layout.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 消除积分兑换 </summary>
public class PopExchangeInfo : IMessageSerialize {
	private int _id;
	private int _exchangedTimes;
	private int _conut;
	private int _price;
	/// <summary>
	/// Starts empty, so Serialize can write a zero count without SetItemList being called. Passing
	/// null to SetItemList makes Serialize throw on Count.
	/// </summary>
	private List<ItemInfo> _itemList = new List<ItemInfo>();
	public PopExchangeInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _id);
		SerializeUtils.WriteInt(stream, _exchangedTimes);
		SerializeUtils.WriteInt(stream, _conut);
		SerializeUtils.WriteInt(stream, _price);
		SerializeUtils.WriteShort(stream, (short)_itemList.Count);
		foreach (ItemInfo i__itemList in _itemList) {
			SerializeUtils.WriteBean(stream, i__itemList);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		_id = SerializeUtils.ReadInt(stream);
		_exchangedTimes = SerializeUtils.ReadInt(stream);
		_conut = SerializeUtils.ReadInt(stream);
		_price = SerializeUtils.ReadInt(stream);
		// Deserialize appends to the existing list, so it expects a fresh instance. Reading twice
		// into one object would double the items.
		int _itemList_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _itemList_length; i++) {
			_itemList.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public int Id {
		get { return _id; }
		set { _id = value; }
	}

	public int ExchangedTimes {
		get { return _exchangedTimes; }
		set { _exchangedTimes = value; }
	}

	public int Conut {
		get { return _conut; }
		set { _conut = value; }
	}

	public int Price {
		get { return _price; }
		set { _price = value; }
	}

	public List<ItemInfo> GetItemList() {
		return _itemList;
	}
	public void SetItemList(List<ItemInfo> itemList) {
		_itemList = itemList;
	}
}
