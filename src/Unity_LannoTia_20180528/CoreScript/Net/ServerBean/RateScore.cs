/*
 * Holds a mini-game rate and score and serializes them as two ints, rate first, matched by
 * Deserialize.
 */
using System.IO;

/// <summary> 小游戏评分 </summary>
public class RateScore : IMessageSerialize {
	private int _rate;
	private int _score;
	public RateScore() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _rate);
		SerializeUtils.WriteInt(stream, _score);
	}

	/// <summary>
	/// Reads the fields in write order. Swapping them here would silently exchange rate and score.
	/// </summary>
	public void Deserialize(System.IO.Stream stream) {
		_rate = SerializeUtils.ReadInt(stream);
		_score = SerializeUtils.ReadInt(stream);
	}

	public int Rate {
		get { return _rate; }
		set { _rate = value; }
	}

	public int Score {
		get { return _score; }
		set { _score = value; }
	}
}
