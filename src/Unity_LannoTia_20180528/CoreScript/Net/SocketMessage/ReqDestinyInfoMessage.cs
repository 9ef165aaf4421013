/*
 * A request with an empty body; both serialization methods do nothing and only the id carries
 * meaning.
 */
using System.IO;

public class ReqDestinyInfoMessage : Message {
	public ReqDestinyInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 311201;
	}
}
