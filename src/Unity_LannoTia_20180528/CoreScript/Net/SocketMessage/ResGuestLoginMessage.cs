/*
 * Has no fields, and Serialize and Deserialize touch nothing, so only its id distinguishes it.
 */
using System.IO;

public class ResGuestLoginMessage : Message {
	public ResGuestLoginMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 100102;
	}
}
