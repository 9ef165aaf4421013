/*
 * Request carrying no data. Both stream methods are empty, so the GetId value is the whole
 * message.
 */
using System.IO;

public class ReqSoulCollateralsLevelUpMessage : Message {
	public ReqSoulCollateralsLevelUpMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 115201;
	}
}
