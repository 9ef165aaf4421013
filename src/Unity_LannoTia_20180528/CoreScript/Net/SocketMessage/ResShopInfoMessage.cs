/*
 * Carries the contents of one shop: a type int, a next refresh time int, then a short count and
 * that many ShopItemInfo beans. Deserialize reads the two ints before the count, so both methods
 * must keep this order.
 */
using System.Collections.Generic;
using System.IO;

public class ResShopInfoMessage : Message {
	private int _type;
	private int _nextRefreshTime;
	private List<ShopItemInfo> _info = new List<ShopItemInfo>();
	public ResShopInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _type);
		// The refresh time goes out as an int, unlike the long used for the server open time in
		// these messages.
		SerializeUtils.WriteInt(stream, _nextRefreshTime);
		SerializeUtils.WriteShort(stream, (short)_info.Count);
		foreach (ShopItemInfo i__info in _info) {
			SerializeUtils.WriteBean(stream, i__info);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_type = SerializeUtils.ReadInt(stream);
		_nextRefreshTime = SerializeUtils.ReadInt(stream);
		int _info_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _info_length; i++) {
			_info.Add(SerializeUtils.ReadBean<ShopItemInfo>(stream));
		}
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}

	public int NextRefreshTime {
		get { return _nextRefreshTime; }
		set { _nextRefreshTime = value; }
	}

	public List<ShopItemInfo> GetInfo() {
		return _info;
	}
	public void SetInfo(List<ShopItemInfo> info) {
		_info = info;
	}

	public override int GetId() {
		return 107102;
	}
}
