/*
 * An empty request body: nothing is written or read, and only GetId tells the class apart.
 */
using System.IO;

public class ReqGangBattleInfoMessage : Message {
	public ReqGangBattleInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 162101;
	}
}
