/*
 * Sends a single int commodity id. Serialize writes it as the whole payload and Deserialize reads
 * the same int back into the field.
 */
using System.IO;

public class ReqPopExchangeMessage : Message {
	private int _commodityId;
	public ReqPopExchangeMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _commodityId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_commodityId = SerializeUtils.ReadInt(stream);
	}

	public int CommodityId {
		get { return _commodityId; }
		set { _commodityId = value; }
	}

	public override int GetId() {
		return 120202;
	}
}
