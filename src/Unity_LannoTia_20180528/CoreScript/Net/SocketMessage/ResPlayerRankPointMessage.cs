/*
 * Carries a single int point value, which is the message's whole stream form.
 */
using System.IO;

public class ResPlayerRankPointMessage : Message {
	private int _point;
	public ResPlayerRankPointMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _point);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_point = SerializeUtils.ReadInt(stream);
	}

	public int Point {
		get { return _point; }
		set { _point = value; }
	}

	public override int GetId() {
		return 111107;
	}
}
