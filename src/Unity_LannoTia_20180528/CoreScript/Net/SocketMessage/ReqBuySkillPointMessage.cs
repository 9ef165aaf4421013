/*
 * Has no fields, so both serialization methods are empty and the request consists only of its id.
 */
using System.IO;

/// <summary> 请求用魂钻购买技能点 </summary>
public class ReqBuySkillPointMessage : Message {
	public ReqBuySkillPointMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 172102;
	}
}
