/*
 * A request whose only payload is the achievement id, written and read as a single int.
 */
using System.IO;

public class ReqAchievementRewardMessage : Message {
	private int _achieveId;
	public ReqAchievementRewardMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _achieveId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_achieveId = SerializeUtils.ReadInt(stream);
	}

	public int AchieveId {
		get { return _achieveId; }
		set { _achieveId = value; }
	}

	/// <summary>
	/// A fixed id for this message class; no other class in this set returns the same value.
	/// </summary>
	public override int GetId() {
		return 108201;
	}
}
