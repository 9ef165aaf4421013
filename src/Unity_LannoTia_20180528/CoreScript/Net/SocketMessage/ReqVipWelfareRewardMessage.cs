/*
 * No-payload request. Both stream methods are empty, and GetId is the only thing that identifies
 * it.
 */
using System.IO;

public class ReqVipWelfareRewardMessage : Message {
	public ReqVipWelfareRewardMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 282101;
	}
}
