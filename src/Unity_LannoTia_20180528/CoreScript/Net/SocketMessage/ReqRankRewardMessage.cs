/*
 * No-payload request. Serialize and Deserialize leave the stream untouched, so GetId alone
 * identifies it.
 */
using System.IO;

public class ReqRankRewardMessage : Message {
	public ReqRankRewardMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 111203;
	}
}
