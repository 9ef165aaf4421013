/*
 * Request without fields. Both stream overrides are empty, so the message is known only through
 * its GetId value.
 */
using System.IO;

/// <summary> 巅峰竞技场搜索对手 </summary>
public class ReqTopArenaSearchMessage : Message {
	public ReqTopArenaSearchMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 264102;
	}
}
