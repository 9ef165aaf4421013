/*
 * Sends no fields. Serialize and Deserialize are empty overrides, so the request is identified
 * solely by its GetId value.
 */
using System.IO;

/// <summary> 请求技能点(倒计时到时，取恢复后的技能点) </summary>
public class ReqSkillPointMessage : Message {
	public ReqSkillPointMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 172103;
	}
}
