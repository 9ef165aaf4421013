/*
 * Represents an item stack as id, count and validity, three integers in that order. Several other
 * beans nest it through WriteBean and ReadBean<ItemInfo>, so changing its layout changes theirs
 * too.
 */
using System.IO;

/// <summary> 物品 </summary>
public class ItemInfo : IMessageSerialize {
	private int _itemId; // 物品id
	private int _itemCount; // 数量
	private int _validity; // 有效期
	public ItemInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _itemId);
		SerializeUtils.WriteInt(stream, _itemCount);
		SerializeUtils.WriteInt(stream, _validity);
	}

	public void Deserialize(System.IO.Stream stream) {
		_itemId = SerializeUtils.ReadInt(stream);
		_itemCount = SerializeUtils.ReadInt(stream);
		_validity = SerializeUtils.ReadInt(stream);
	}

	public int ItemId {
		get { return _itemId; }
		set { _itemId = value; }
	}

	public int ItemCount {
		get { return _itemCount; }
		set { _itemCount = value; }
	}

	public int Validity {
		get { return _validity; }
		set { _validity = value; }
	}
}
