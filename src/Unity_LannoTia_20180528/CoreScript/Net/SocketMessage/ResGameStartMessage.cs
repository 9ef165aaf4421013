/*
 * Payload-free message: both serialize methods do nothing, so only its id matters.
 */
using System.IO;

public class ResGameStartMessage : Message {
	public ResGameStartMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 100104;
	}
}
