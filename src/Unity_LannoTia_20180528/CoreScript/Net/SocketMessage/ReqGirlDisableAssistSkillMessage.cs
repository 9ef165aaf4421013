/*
 * Sends one assist skill value as an int in both directions; the class performs no check on it.
 */
using System.IO;

public class ReqGirlDisableAssistSkillMessage : Message {
	private int _assistSkill;
	public ReqGirlDisableAssistSkillMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _assistSkill);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_assistSkill = SerializeUtils.ReadInt(stream);
	}

	public int AssistSkill {
		get { return _assistSkill; }
		set { _assistSkill = value; }
	}

	public override int GetId() {
		return 117202;
	}
}
