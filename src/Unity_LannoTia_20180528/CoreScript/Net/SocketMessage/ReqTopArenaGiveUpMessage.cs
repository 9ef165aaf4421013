/*
 * Empty request. Neither stream method reads or writes anything, so the message consists solely of
 * its GetId value.
 */
using System.IO;

/// <summary> 放弃与当前对手未打的战斗 </summary>
public class ReqTopArenaGiveUpMessage : Message {
	public ReqTopArenaGiveUpMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 264105;
	}
}
