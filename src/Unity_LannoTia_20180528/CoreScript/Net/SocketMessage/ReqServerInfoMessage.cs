/*
 * Payload-free request. Nothing goes into or comes out of the stream; only the GetId value
 * differs.
 */
using System.IO;

public class ReqServerInfoMessage : Message {
	public ReqServerInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 100205;
	}
}
