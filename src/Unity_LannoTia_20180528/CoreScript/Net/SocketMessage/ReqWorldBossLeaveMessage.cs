/*
 * Carries no payload: Serialize and Deserialize write and read nothing, so the id 124203 alone
 * makes up this request.
 */
using System.IO;

/// <summary> 离开世界BOSS战斗 </summary>
public class ReqWorldBossLeaveMessage : Message {
	public ReqWorldBossLeaveMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 124203;
	}
}
