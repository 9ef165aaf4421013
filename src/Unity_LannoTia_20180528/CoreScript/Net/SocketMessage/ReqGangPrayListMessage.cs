/*
 * An empty request; Serialize and Deserialize do nothing and only the id matters.
 */
using System.IO;

public class ReqGangPrayListMessage : Message {
	public ReqGangPrayListMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 160115;
	}
}
