/*
 * Carries no data; nothing is written or read, which leaves GetId as the only content.
 */
using System.IO;

public class ReqGangQuitMessage : Message {
	public ReqGangQuitMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 160111;
	}
}
