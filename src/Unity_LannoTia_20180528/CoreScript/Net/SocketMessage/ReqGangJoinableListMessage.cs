/*
 * No fields: both serialization methods are empty, and only GetId identifies the request.
 */
using System.IO;

public class ReqGangJoinableListMessage : Message {
	public ReqGangJoinableListMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 160101;
	}
}
