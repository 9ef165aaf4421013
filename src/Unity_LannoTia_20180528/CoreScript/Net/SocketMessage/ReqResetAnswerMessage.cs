/*
 * Carries no fields. Both stream methods are empty, so the message is just its fixed type id.
 */
using System.IO;

public class ReqResetAnswerMessage : Message {
	public ReqResetAnswerMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 119203;
	}
}
