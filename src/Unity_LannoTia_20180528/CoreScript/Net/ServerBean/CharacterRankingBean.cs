/*
 * Carries one character's ranking row as five ints: character id, fight time, fight-time ratio,
 * win ratio and delta rank. They are written and read in that order.
 */
using System.IO;

/// <summary> 角色胜率排行 </summary>
public class CharacterRankingBean : IMessageSerialize {
	private int _characterId;
	private int _fightTime;
	private int _fightTimeRatio; // 万分比
	/// <summary>
	/// Both ratios divide by 10000: a _winRatio of 5230 means 52.30%, and a _fightTimeRatio of 150
	/// means 1.50%.
	/// </summary>
	private int _winRatio; // 万分比
	/// <summary>
	/// A signed int, so it can hold negative as well as positive moves; this class does not fix its
	/// sign convention.
	/// </summary>
	private int _deltaRank;
	public CharacterRankingBean() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _fightTime);
		SerializeUtils.WriteInt(stream, _fightTimeRatio);
		SerializeUtils.WriteInt(stream, _winRatio);
		SerializeUtils.WriteInt(stream, _deltaRank);
	}

	public void Deserialize(System.IO.Stream stream) {
		_characterId = SerializeUtils.ReadInt(stream);
		_fightTime = SerializeUtils.ReadInt(stream);
		_fightTimeRatio = SerializeUtils.ReadInt(stream);
		_winRatio = SerializeUtils.ReadInt(stream);
		_deltaRank = SerializeUtils.ReadInt(stream);
	}

	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}

	public int FightTime {
		get { return _fightTime; }
		set { _fightTime = value; }
	}

	public int FightTimeRatio {
		get { return _fightTimeRatio; }
		set { _fightTimeRatio = value; }
	}

	public int WinRatio {
		get { return _winRatio; }
		set { _winRatio = value; }
	}

	public int DeltaRank {
		get { return _deltaRank; }
		set { _deltaRank = value; }
	}
}
