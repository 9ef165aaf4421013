/*
 * Sends an int type, a string time and an int mode, in that order. Because a string sits in the
 * middle, the reader must consume it fully before the mode int can be read, so the three positions
 * must match in both methods.
 */
using System.IO;

public class ReqRetrieveMessage : Message {
	private int _type; // 0体力 1经验
	private string _time; // 找回哪一天(HealthData.Time)
	private int _mode; // 找回经验的方式 0便宜 1昂贵
	public ReqRetrieveMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteString(stream, _time);
		SerializeUtils.WriteInt(stream, _mode);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_type = SerializeUtils.ReadInt(stream);
		_time = SerializeUtils.ReadString(stream);
		_mode = SerializeUtils.ReadInt(stream);
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}

	public string Time {
		get { return _time; }
		set { _time = value; }
	}

	public int Mode {
		get { return _mode; }
		set { _mode = value; }
	}

	public override int GetId() {
		return 151201;
	}
}
