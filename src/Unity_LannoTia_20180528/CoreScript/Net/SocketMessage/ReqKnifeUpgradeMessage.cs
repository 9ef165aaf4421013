/*
 * Request with no payload. Both stream methods do nothing, so only the GetId value tells it apart.
 */
using System.IO;

public class ReqKnifeUpgradeMessage : Message {
	public ReqKnifeUpgradeMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 116201;
	}
}
