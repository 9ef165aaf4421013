/*
 * No payload: both serialization methods are empty and the request consists of its id alone.
 */
using System.IO;

public class ReqGangBattleApplyMessage : Message {
	public ReqGangBattleApplyMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 162102;
	}
}
