/*
 * Sends a shop type and an index as two ints. Serialize writes type before index, and Deserialize
 * reads them back in that order.
 */
using System.IO;

public class ReqShopBuyMessage : Message {
	private int _type;
	private int _index;
	public ReqShopBuyMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteInt(stream, _index);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_type = SerializeUtils.ReadInt(stream);
		_index = SerializeUtils.ReadInt(stream);
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}

	public int Index {
		get { return _index; }
		set { _index = value; }
	}

	public override int GetId() {
		return 107202;
	}
}
