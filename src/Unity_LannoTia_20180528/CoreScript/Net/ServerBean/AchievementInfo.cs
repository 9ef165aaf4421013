/*
 * Holds one achievement's id, progress and status as three ints. Deserialize must read them in the
 * same order Serialize writes them.
 */
using System.IO;

/// <summary> 成就 </summary>
public class AchievementInfo : IMessageSerialize {
	private int _achieveId;
	private int _value; // 当前进度
	/// <summary>
	/// Uses the same numbers as AchievementState, but is stored as a plain int and is not checked
	/// on read.
	/// </summary>
	private int _status; // 0未完成 1已完成 2已领奖
	public AchievementInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _achieveId);
		SerializeUtils.WriteInt(stream, _value);
		SerializeUtils.WriteInt(stream, _status);
	}

	public void Deserialize(System.IO.Stream stream) {
		_achieveId = SerializeUtils.ReadInt(stream);
		_value = SerializeUtils.ReadInt(stream);
		_status = SerializeUtils.ReadInt(stream);
	}

	public int AchieveId {
		get { return _achieveId; }
		set { _achieveId = value; }
	}

	public int Value {
		get { return _value; }
		set { _value = value; }
	}

	public int Status {
		get { return _status; }
		set { _status = value; }
	}
}
