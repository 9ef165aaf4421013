/*
 * Asks for a reward by id, carrying just that int in both directions of serialization. It has
 * exactly the same layout as ReqAnswerMessage, so only GetId tells the two apart.
 */
using System.IO;

public class ReqAnswerRewardMessage : Message {
	private int _rewardId;
	public ReqAnswerRewardMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _rewardId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_rewardId = SerializeUtils.ReadInt(stream);
	}

	public int RewardId {
		get { return _rewardId; }
		set { _rewardId = value; }
	}

	public override int GetId() {
		return 119202;
	}
}
