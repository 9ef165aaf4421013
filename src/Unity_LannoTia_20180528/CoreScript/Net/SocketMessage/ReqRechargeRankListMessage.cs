/*
 * Empty request message. Nothing is written or read, and the type is known only from GetId.
 */
using System.IO;

public class ReqRechargeRankListMessage : Message {
	public ReqRechargeRankListMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 122201;
	}
}
