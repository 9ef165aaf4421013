/*
 * Holds one daily mission's id, progress and status as three ints, written and read in the order
 * id, progress, status. Both sides must keep that order, because the stream carries no field
 * markers to tell the values apart.
 */
using System.IO;

/// <summary> 每日任务 </summary>
public class DailyMissionInfo : IMessageSerialize {
	private int _missionId;
	private int _value; // 当前进度
	private int _status;
	public DailyMissionInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _missionId);
		SerializeUtils.WriteInt(stream, _value);
		SerializeUtils.WriteInt(stream, _status);
	}

	public void Deserialize(System.IO.Stream stream) {
		_missionId = SerializeUtils.ReadInt(stream);
		_value = SerializeUtils.ReadInt(stream);
		_status = SerializeUtils.ReadInt(stream);
	}

	public int MissionId {
		get { return _missionId; }
		set { _missionId = value; }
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
