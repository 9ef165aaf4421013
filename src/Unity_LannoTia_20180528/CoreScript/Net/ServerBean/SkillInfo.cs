/*
 * Pairs a skill id with its enhancement, serialized as two ints with the id first.
 */
using System.IO;

/// <summary> 技能 </summary>
public class SkillInfo : IMessageSerialize {
	private int _skillId;
	private int _enhance; // 万分比
	public SkillInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _skillId);
		SerializeUtils.WriteInt(stream, _enhance);
	}

	public void Deserialize(System.IO.Stream stream) {
		_skillId = SerializeUtils.ReadInt(stream);
		_enhance = SerializeUtils.ReadInt(stream);
	}

	public int SkillId {
		get { return _skillId; }
		set { _skillId = value; }
	}

	/// <summary>
	/// Enhance is in ten-thousandths, so 2500 means 25% and 10000 means 100%.
	/// </summary>
	public int Enhance {
		get { return _enhance; }
		set { _enhance = value; }
	}
}
