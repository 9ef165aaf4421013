/*
 * A request without fields; both serialization methods are empty and the id from GetId is its only
 * content.
 */
using System.IO;

public class ReqGetSoulTrialOppenentMessage : Message {
	public ReqGetSoulTrialOppenentMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 112204;
	}
}
