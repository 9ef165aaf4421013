/*
 * Carries the skill point count and the recovery countdown as two ints, skill point first. Both
 * methods use that order, and a property wraps each field.
 */
using System.IO;

/// <summary> 技能点及距下次恢复的秒数 </summary>
public class ResSkillPointMessage : Message {
	private int _skillPoint;
	private int _recoverLeftTime; // 技能点满时为 0
	public ResSkillPointMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _skillPoint);
		SerializeUtils.WriteInt(stream, _recoverLeftTime);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_skillPoint = SerializeUtils.ReadInt(stream);
		_recoverLeftTime = SerializeUtils.ReadInt(stream);
	}

	public int SkillPoint {
		get { return _skillPoint; }
		set { _skillPoint = value; }
	}

	public int RecoverLeftTime {
		get { return _recoverLeftTime; }
		set { _recoverLeftTime = value; }
	}

	public override int GetId() {
		return 172202;
	}
}
