/*
 * Sends one int index as its full payload. Both stream methods handle only that int, and GetId
 * gives the type id.
 */
using System.IO;

public class ReqSpecialShopBuyMessage : Message {
	private int _index; // 商品的位置
	public ReqSpecialShopBuyMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _index);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_index = SerializeUtils.ReadInt(stream);
	}

	public int Index {
		get { return _index; }
		set { _index = value; }
	}

	public override int GetId() {
		return 284201;
	}
}
