/*
 * Holds one gang's row in the gang battle ranking: id, name, flag, level, leader name and score.
 * Serialize writes a long, a string, two ints, a string and an int, and Deserialize reads them in
 * exactly that order. The two strings sit between numbers, so misplacing either would shift every
 * field that follows.
 */
using System.IO;

/// <summary> 帮派战排行 </summary>
public class GangBattleRankBean : IMessageSerialize {
	private long _gangId;
	private string _gangName;
	/// <summary>
	/// The flag is kept as an int, the same type GangInfo uses for its own flag.
	/// </summary>
	private int _gangFlag;
	private int _gangLevel;
	private string _leaderName;
	private int _gangScore;
	public GangBattleRankBean() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _gangId);
		SerializeUtils.WriteString(stream, _gangName);
		SerializeUtils.WriteInt(stream, _gangFlag);
		SerializeUtils.WriteInt(stream, _gangLevel);
		SerializeUtils.WriteString(stream, _leaderName);
		SerializeUtils.WriteInt(stream, _gangScore);
	}

	public void Deserialize(System.IO.Stream stream) {
		_gangId = SerializeUtils.ReadLong(stream);
		_gangName = SerializeUtils.ReadString(stream);
		_gangFlag = SerializeUtils.ReadInt(stream);
		_gangLevel = SerializeUtils.ReadInt(stream);
		_leaderName = SerializeUtils.ReadString(stream);
		_gangScore = SerializeUtils.ReadInt(stream);
	}

	public long GangId {
		get { return _gangId; }
		set { _gangId = value; }
	}

	public string GangName {
		get { return _gangName; }
		set { _gangName = value; }
	}

	public int GangFlag {
		get { return _gangFlag; }
		set { _gangFlag = value; }
	}

	public int GangLevel {
		get { return _gangLevel; }
		set { _gangLevel = value; }
	}

	public string LeaderName {
		get { return _leaderName; }
		set { _leaderName = value; }
	}

	public int GangScore {
		get { return _gangScore; }
		set { _gangScore = value; }
	}
}
