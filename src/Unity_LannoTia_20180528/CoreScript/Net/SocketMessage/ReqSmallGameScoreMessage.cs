/*
 * Sends a single int score as the whole payload. Serialize writes it and Deserialize reads it back
 * into the field.
 */
using System.IO;

public class ReqSmallGameScoreMessage : Message {
	private int _score;
	public ReqSmallGameScoreMessage() {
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
		return 121201;
	}
}
