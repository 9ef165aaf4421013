/*
 * Carries a result code and the achievement id it refers to, under message id 108103. Both are
 * ints, written and read with the result first.
 */
using System.IO;

public class ResAchievementRewardMessage : Message {
	private int _result;
	private int _achieveId;
	public ResAchievementRewardMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _result);
		SerializeUtils.WriteInt(stream, _achieveId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Reads must follow the write order exactly. Swapping these two lines would put the
		// achievement id into Result.
		_result = SerializeUtils.ReadInt(stream);
		_achieveId = SerializeUtils.ReadInt(stream);
	}

	public int Result {
		get { return _result; }
		set { _result = value; }
	}

	public int AchieveId {
		get { return _achieveId; }
		set { _achieveId = value; }
	}

	public override int GetId() {
		return 108103;
	}
}
