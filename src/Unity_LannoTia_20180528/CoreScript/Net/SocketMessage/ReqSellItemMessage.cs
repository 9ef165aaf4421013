/*
 * Carries an item id and a count as two ints. Serialize writes the id before the count and
 * Deserialize reads them in that order, so the two must not be swapped in only one method.
 */
using System.IO;

public class ReqSellItemMessage : Message {
	private int _itemId;
	private int _count;
	public ReqSellItemMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _itemId);
		SerializeUtils.WriteInt(stream, _count);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_itemId = SerializeUtils.ReadInt(stream);
		_count = SerializeUtils.ReadInt(stream);
	}

	public int ItemId {
		get { return _itemId; }
		set { _itemId = value; }
	}

	public int Count {
		get { return _count; }
		set { _count = value; }
	}

	public override int GetId() {
		return 129201;
	}
}
