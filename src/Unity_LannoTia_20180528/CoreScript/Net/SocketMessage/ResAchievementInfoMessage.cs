/*
 * Wraps a single AchievementInfo under message id 108102. Serialize writes it as one bean and
 * Deserialize reads it back the same way.
 */
using System.IO;

public class ResAchievementInfoMessage : Message {
	private AchievementInfo _achieveInfo;
	public ResAchievementInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteBean(stream, _achieveInfo);
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Overwrites the field with whatever ReadBean returns and never looks at the earlier
		// value.
		_achieveInfo = SerializeUtils.ReadBean<AchievementInfo>(stream);
	}

	public AchievementInfo AchieveInfo {
		get { return _achieveInfo; }
		set { _achieveInfo = value; }
	}

	public override int GetId() {
		return 108102;
	}
}
