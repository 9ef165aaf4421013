/*
 * No payload; both serialization methods are empty and GetId alone identifies the request.
 */
using System.IO;

public class ReqGangWorshipRewardMessage : Message {
	public ReqGangWorshipRewardMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 160113;
	}
}
