/*
 * Claims a daily mission reward by sending the mission id as the single int field in both
 * serialization directions.
 */
using System.IO;

public class ReqDailyMissionRewardMessage : Message {
	private int _missionId;
	public ReqDailyMissionRewardMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _missionId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_missionId = SerializeUtils.ReadInt(stream);
	}

	public int MissionId {
		get { return _missionId; }
		set { _missionId = value; }
	}

	public override int GetId() {
		return 109201;
	}
}
