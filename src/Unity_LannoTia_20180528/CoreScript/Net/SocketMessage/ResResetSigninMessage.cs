/*
 * Defines the sign-in reset message with no body: both serialization methods are empty, and only
 * the constant id is returned.
 */
using System.IO;

public class ResResetSigninMessage : Message {
	public ResResetSigninMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 110103;
	}
}
