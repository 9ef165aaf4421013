/*
 * Sends one int, the exchange type, through a matching write and read; the class does not check
 * the value.
 */
using System.IO;

public class ReqExchangeMessage : Message {
	private int _type; // 兑换类型(ExchangeType)
	public ReqExchangeMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _type);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_type = SerializeUtils.ReadInt(stream);
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}

	public override int GetId() {
		return 283201;
	}
}
