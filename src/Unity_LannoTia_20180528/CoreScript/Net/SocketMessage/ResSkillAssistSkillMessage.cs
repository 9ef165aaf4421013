/*
 * Wraps one AssistSkillInfo bean, written through WriteBean and read back with ReadBean. The Info
 * property gets or replaces it.
 */
using System.IO;

public class ResSkillAssistSkillMessage : Message {
	private AssistSkillInfo _info;
	public ResSkillAssistSkillMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteBean(stream, _info);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_info = SerializeUtils.ReadBean<AssistSkillInfo>(stream);
	}

	public AssistSkillInfo Info {
		get { return _info; }
		set { _info = value; }
	}

	public override int GetId() {
		return 117101;
	}
}
