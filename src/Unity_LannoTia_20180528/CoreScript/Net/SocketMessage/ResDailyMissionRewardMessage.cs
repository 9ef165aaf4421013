/*
 * Carries a result code and the mission id it refers to, under id 109103. Both are ints, written
 * and read with the result first.
 */
using System.IO;

public class ResDailyMissionRewardMessage : Message {
	private int _result;
	private int _missionId;
	public ResDailyMissionRewardMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _result);
		SerializeUtils.WriteInt(stream, _missionId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		// The order has to match Serialize, with the result read before the mission id.
		_result = SerializeUtils.ReadInt(stream);
		_missionId = SerializeUtils.ReadInt(stream);
	}

	public int Result {
		get { return _result; }
		set { _result = value; }
	}

	public int MissionId {
		get { return _missionId; }
		set { _missionId = value; }
	}

	public override int GetId() {
		return 109103;
	}
}
