/*
 * Empty-payload request. Neither stream method touches the stream, so only GetId carries meaning.
 */
using System.IO;

public class ReqPlayerSyncMessage : Message {
	public ReqPlayerSyncMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 101201;
	}
}
