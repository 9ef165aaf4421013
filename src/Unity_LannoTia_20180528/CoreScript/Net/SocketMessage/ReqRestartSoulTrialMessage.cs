/*
 * Fieldless request whose Serialize and Deserialize do nothing. Its meaning rests entirely on the
 * GetId value.
 */
using System.IO;

public class ReqRestartSoulTrialMessage : Message {
	public ReqRestartSoulTrialMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 112202;
	}
}
