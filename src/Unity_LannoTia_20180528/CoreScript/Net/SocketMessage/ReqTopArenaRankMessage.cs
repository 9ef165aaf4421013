/*
 * Fieldless message. Serialize and Deserialize leave the stream untouched, and GetId marks the
 * type.
 */
using System.IO;

public class ReqTopArenaRankMessage : Message {
	public ReqTopArenaRankMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 264106;
	}
}
