/*
 * A request with an empty body: Serialize and Deserialize touch no bytes, so only the value from
 * GetId distinguishes it.
 */
using System.IO;

public class ReqAddSoulTrialCountMessage : Message {
	public ReqAddSoulTrialCountMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 112206;
	}
}
