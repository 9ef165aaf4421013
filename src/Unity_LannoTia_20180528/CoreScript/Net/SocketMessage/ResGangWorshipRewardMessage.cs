/*
 * Carries one int gold amount, written and read as a single int, so that value is the whole stream
 * form.
 */
using System.IO;

public class ResGangWorshipRewardMessage : Message {
	private int _gold; // 领取的膜拜奖励
	public ResGangWorshipRewardMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _gold);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_gold = SerializeUtils.ReadInt(stream);
	}

	public int Gold {
		get { return _gold; }
		set { _gold = value; }
	}

	public override int GetId() {
		return 160208;
	}
}
