/*
 * Holds one drawn item as id and count, written and read in that order. It has no validity field,
 * so its wire layout differs from ItemInfo's even though the first two fields match.
 */
using System.IO;

/// <summary> 祈愿抽到的物品 </summary>
public class LotteryRewardItem : IMessageSerialize {
	private int _itemId;
	private int _itemCount;
	public LotteryRewardItem() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _itemId);
		SerializeUtils.WriteInt(stream, _itemCount);
	}

	public void Deserialize(System.IO.Stream stream) {
		_itemId = SerializeUtils.ReadInt(stream);
		_itemCount = SerializeUtils.ReadInt(stream);
	}

	public int ItemId {
		get { return _itemId; }
		set { _itemId = value; }
	}

	public int ItemCount {
		get { return _itemCount; }
		set { _itemCount = value; }
	}
}
