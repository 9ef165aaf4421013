/*
 * Request without payload. Serialize and Deserialize are empty, and GetId alone identifies it.
 */
using System.IO;

public class ReqMopSoulTrialMessage : Message {
	public ReqMopSoulTrialMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 112205;
	}
}
