/*
 * Wraps one DailyMissionInfo bean under id 109102. It is written and read as a single bean.
 */
using System.IO;

public class ResDailyMissionInfoMessage : Message {
	private DailyMissionInfo _missionInfo;
	public ResDailyMissionInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteBean(stream, _missionInfo);
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Overwrites the field with what ReadBean returns. Until then the field is null, because
		// it has no initializer.
		_missionInfo = SerializeUtils.ReadBean<DailyMissionInfo>(stream);
	}

	public DailyMissionInfo MissionInfo {
		get { return _missionInfo; }
		set { _missionInfo = value; }
	}

	public override int GetId() {
		return 109102;
	}
}
