/*
 * No payload. Serialize and Deserialize do nothing, and the type is carried only by GetId.
 */
using System.IO;

public class ReqSoulPressUpgradeMessage : Message {
	public ReqSoulPressUpgradeMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 114201;
	}
}
