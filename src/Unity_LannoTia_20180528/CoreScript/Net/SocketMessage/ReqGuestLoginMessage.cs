/*
 * An empty request body; nothing is serialized, so only GetId identifies it.
 */
using System.IO;

public class ReqGuestLoginMessage : Message {
	public ReqGuestLoginMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 100202;
	}
}
