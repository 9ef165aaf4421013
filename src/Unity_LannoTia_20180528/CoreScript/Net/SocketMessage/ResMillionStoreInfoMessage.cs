/*
 * Sends a points int followed by a short-counted list of ShopBaseInfo beans, read back in the same
 * order.
 */
using System.IO;
using System.Collections.Generic;

public class ResMillionStoreInfoMessage : Message {
	private int _score; // 积分
	private List<ShopBaseInfo> _store = new List<ShopBaseInfo>(); // 兑换商店的商品
	public ResMillionStoreInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _score);
		SerializeUtils.WriteShort(stream, (short)_store.Count);
		foreach (ShopBaseInfo i__store in _store) {
			SerializeUtils.WriteBean(stream, i__store);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_score = SerializeUtils.ReadInt(stream);
		// Goods are appended to the current list. Because the count is a short, at most 32767
		// goods fit.
		int _store_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _store_length; i++) {
			_store.Add(SerializeUtils.ReadBean<ShopBaseInfo>(stream));
		}
	}

	public int Score {
		get { return _score; }
		set { _score = value; }
	}

	public List<ShopBaseInfo> GetStore() {
		return _store;
	}
	/// <summary>
	/// Replaces the list reference, so the caller's list is then shared with this message.
	/// </summary>
	public void SetStore(List<ShopBaseInfo> store) {
		_store = store;
	}

	public override int GetId() {
		return 285101;
	}
}
