using System.IO;

public class ReqCampRewardMessage : Message {
	private int _campId;
	private int _times;
	public ReqCampRewardMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _campId);
		SerializeUtils.WriteInt(stream, _times);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_campId = SerializeUtils.ReadInt(stream);
		_times = SerializeUtils.ReadInt(stream);
	}

	public int CampId {
		get { return _campId; }
		set { _campId = value; }
	}

	public int Times {
		get { return _times; }
		set { _times = value; }
	}

	public override int GetId() {
		return 126201;
	}
}
