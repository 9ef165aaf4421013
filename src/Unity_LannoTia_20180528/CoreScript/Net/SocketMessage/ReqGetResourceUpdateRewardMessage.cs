/*
 * No payload: the serialization methods write and read nothing, and the request is just its id.
 */
using System.IO;

public class ReqGetResourceUpdateRewardMessage : Message {
	public ReqGetResourceUpdateRewardMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 103201;
	}
}
