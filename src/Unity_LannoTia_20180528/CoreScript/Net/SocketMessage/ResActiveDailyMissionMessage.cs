using System.Collections.Generic;
using System.IO;

/// <summary>
/// Carries a list of DailyMissionInfo beans under id 109104. The list is written as a short count
/// followed by each bean, and read back in the same shape.
/// </summary>
public class ResActiveDailyMissionMessage : Message {
	private List<DailyMissionInfo> _missionInfos = new List<DailyMissionInfo>();
	public ResActiveDailyMissionMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		// The count is cast to short, so a list of 32768 or more entries would not read back as
		// written.
		SerializeUtils.WriteShort(stream, (short)_missionInfos.Count);
		foreach (DailyMissionInfo i__missionInfos in _missionInfos) {
			SerializeUtils.WriteBean(stream, i__missionInfos);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		int _missionInfos_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _missionInfos_length; i++) {
			// Appends to the existing list. A count of zero leaves the list as it was, empty on a
			// new instance.
			_missionInfos.Add(SerializeUtils.ReadBean<DailyMissionInfo>(stream));
		}
	}

	public List<DailyMissionInfo> GetMissionInfos() {
		return _missionInfos;
	}
	public void SetMissionInfos(List<DailyMissionInfo> missionInfos) {
		_missionInfos = missionInfos;
	}

	public override int GetId() {
		return 109104;
	}
}
