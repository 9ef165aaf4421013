/*
 * Carries no payload. Both stream methods are empty, and the GetId value is all that identifies
 * it.
 */
using System.IO;

/// <summary> 巅峰竞技场的信息 </summary>
public class ReqTopArenaInfoMessage : Message {
	public ReqTopArenaInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 264101;
	}
}
