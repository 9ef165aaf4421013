/*
 * Carries one int, Score, as the only value in its stream form.
 */
using System.IO;

public class ResIchigoGameOverMessage : Message {
	private int _score; // 得到的一护币
	public ResIchigoGameOverMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _score);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_score = SerializeUtils.ReadInt(stream);
	}

	public int Score {
		get { return _score; }
		set { _score = value; }
	}

	public override int GetId() {
		return 315102;
	}
}
