/*
 * Has no payload. Both stream overrides are empty, and GetId returns the only distinguishing
 * value.
 */
using System.IO;

public class ReqRewardSoulTrialMessage : Message {
	public ReqRewardSoulTrialMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 112203;
	}
}
