/*
 * An empty body: no fields are written or read, so the request consists only of its id.
 */
using System.IO;

/// <summary> 结束自己的帮派支援，领取收益 </summary>
public class ReqGangStopSupportMessage : Message {
	public ReqGangStopSupportMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 160118;
	}
}
