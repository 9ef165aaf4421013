/*
 * Two ints, score then rank, make up the whole payload; the same pair also ends the rank data
 * message.
 */
using System.IO;

public class ResGangBattleScoreAndRankMessage : Message {
	private int _score;
	private int _rank;
	public ResGangBattleScoreAndRankMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _score);
		SerializeUtils.WriteInt(stream, _rank);
	}

	/// <summary>
	/// Order matters here: reading rank first would silently swap the two values.
	/// </summary>
	public override void Deserialize(System.IO.Stream stream) {
		_score = SerializeUtils.ReadInt(stream);
		_rank = SerializeUtils.ReadInt(stream);
	}

	public int Score {
		get { return _score; }
		set { _score = value; }
	}

	public int Rank {
		get { return _rank; }
		set { _rank = value; }
	}

	public override int GetId() {
		return 111106;
	}
}
