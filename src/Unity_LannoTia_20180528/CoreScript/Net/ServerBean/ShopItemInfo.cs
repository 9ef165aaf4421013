/*
 * Holds one shop slot's index, item id and remaining purchase count, serialized as three ints in
 * that order and read back the same way.
 */
using System.IO;

/// <summary> 店铺物品 </summary>
public class ShopItemInfo : IMessageSerialize {
	private int _index;
	private int _shopItemId;
	private int _resNum; // 剩余可购买次数
	public ShopItemInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _index);
		SerializeUtils.WriteInt(stream, _shopItemId);
		SerializeUtils.WriteInt(stream, _resNum);
	}

	/// <summary>
	/// The order here must match Serialize. Swapping two reads would put the item id in the index
	/// field.
	/// </summary>
	public void Deserialize(System.IO.Stream stream) {
		_index = SerializeUtils.ReadInt(stream);
		_shopItemId = SerializeUtils.ReadInt(stream);
		_resNum = SerializeUtils.ReadInt(stream);
	}

	public int Index {
		get { return _index; }
		set { _index = value; }
	}

	public int ShopItemId {
		get { return _shopItemId; }
		set { _shopItemId = value; }
	}

	public int ResNum {
		get { return _resNum; }
		set { _resNum = value; }
	}
}
