/*
 * A request without fields; serialization writes and reads nothing, so only its id carries
 * information.
 */
using System.IO;

public class ReqGangDetailMessage : Message {
	public ReqGangDetailMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 160106;
	}
}
