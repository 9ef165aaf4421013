/*
 * Starts a prayer for an item; the item id is the single int in both serialization methods.
 */
using System.IO;

public class ReqGangPrayMessage : Message {
	private int _itemId; // 祈愿的道具
	public ReqGangPrayMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _itemId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_itemId = SerializeUtils.ReadInt(stream);
	}

	public int ItemId {
		get { return _itemId; }
		set { _itemId = value; }
	}

	public override int GetId() {
		return 160131;
	}
}
