/*
 * Sends a single int id as the whole payload. The two stream methods handle only that int, and
 * GetId supplies the type id.
 */
using System.IO;

public class ReqMillionExchangeMessage : Message {
	private int _id; // 兑换的商品 id
	public ReqMillionExchangeMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _id);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_id = SerializeUtils.ReadInt(stream);
	}

	public int Id {
		get { return _id; }
		set { _id = value; }
	}

	public override int GetId() {
		return 285201;
	}
}
