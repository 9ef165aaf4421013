/*
 * Another empty request: it has no fields, writes and reads no bytes, and has only a fixed id.
 */
using System.IO;

public class ReqDestinyRefreshMessage : Message {
	public ReqDestinyRefreshMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 311202;
	}
}
