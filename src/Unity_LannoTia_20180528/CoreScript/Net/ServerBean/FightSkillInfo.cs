/*
 * Pairs a skill id with its level and sends them as two ints, id first; Deserialize must read them
 * in that same order because the stream has no field tags.
 */
using System.IO;

/// <summary> 被动技能 </summary>
public class FightSkillInfo : IMessageSerialize {
	private int _skillId;
	private int _skillLevel;
	public FightSkillInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _skillId);
		SerializeUtils.WriteInt(stream, _skillLevel);
	}

	public void Deserialize(System.IO.Stream stream) {
		_skillId = SerializeUtils.ReadInt(stream);
		_skillLevel = SerializeUtils.ReadInt(stream);
	}

	public int SkillId {
		get { return _skillId; }
		set { _skillId = value; }
	}

	public int SkillLevel {
		get { return _skillLevel; }
		set { _skillLevel = value; }
	}
}
