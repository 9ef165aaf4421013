/*
 * Describes one row of the player level ranking: identity, VIP level, gang name, character and
 * growth figures, level and rank. Serialize and Deserialize handle the fields in declaration
 * order, with two strings placed among the numbers: the name after the id and the gang name after
 * the VIP level.
 */
using System.IO;

/// <summary> 玩家等级排行 </summary>
public class PlayerLevelRankBean : IMessageSerialize {
	private long _playerId;
	private string _playerName;
	private int _vipLevel;
	/// <summary>
	/// The gang name sits between two ints on the wire. A mismatch in how this string is written
	/// and read throws off every later read, rank included.
	/// </summary>
	private string _gangName;
	private int _characterId;
	private int _stageLevel;
	private int _growthLevel;
	private int _playerLevel;
	/// <summary>
	/// Rank is read last and stored as sent. The class does not derive it from level or check it
	/// against other rows.
	/// </summary>
	private int _rank;
	public PlayerLevelRankBean() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _vipLevel);
		SerializeUtils.WriteString(stream, _gangName);
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _stageLevel);
		SerializeUtils.WriteInt(stream, _growthLevel);
		SerializeUtils.WriteInt(stream, _playerLevel);
		SerializeUtils.WriteInt(stream, _rank);
	}

	public void Deserialize(System.IO.Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_playerName = SerializeUtils.ReadString(stream);
		_vipLevel = SerializeUtils.ReadInt(stream);
		_gangName = SerializeUtils.ReadString(stream);
		_characterId = SerializeUtils.ReadInt(stream);
		_stageLevel = SerializeUtils.ReadInt(stream);
		_growthLevel = SerializeUtils.ReadInt(stream);
		_playerLevel = SerializeUtils.ReadInt(stream);
		_rank = SerializeUtils.ReadInt(stream);
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}

	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}

	public int VipLevel {
		get { return _vipLevel; }
		set { _vipLevel = value; }
	}

	public string GangName {
		get { return _gangName; }
		set { _gangName = value; }
	}

	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}

	public int StageLevel {
		get { return _stageLevel; }
		set { _stageLevel = value; }
	}

	public int GrowthLevel {
		get { return _growthLevel; }
		set { _growthLevel = value; }
	}

	public int PlayerLevel {
		get { return _playerLevel; }
		set { _playerLevel = value; }
	}

	public int Rank {
		get { return _rank; }
		set { _rank = value; }
	}
}
