/*
 * Fieldless request. Nothing is serialized or deserialized, and GetId alone distinguishes it from
 * other empty messages.
 */
using System.IO;

public class ReqSoulCollateralsSearchMessage : Message {
	public ReqSoulCollateralsSearchMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 115202;
	}
}
