/*
 * Holds one friend or blacklist entry: an id, a name, five ints of character and progress data,
 * and two times. Serialize writes the id and both times as longs, the name as a string and the
 * rest as ints, and Deserialize mirrors that order exactly.
 */
using System.IO;

/// <summary> 好友/黑名单玩家 </summary>
public class RelationshipPlayer : IMessageSerialize {
	private long _playerId;
	/// <summary>
	/// Starts null until set or read, and it is the only string field in this bean.
	/// </summary>
	private string _playerName;
	private int _characterId;
	private int _stageLevel;
	private int _growthLevel;
	private int _level;
	private int _vip;
	private long _offlineTime; // -1在线
	private long _meetTime;
	public RelationshipPlayer() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _stageLevel);
		SerializeUtils.WriteInt(stream, _growthLevel);
		SerializeUtils.WriteInt(stream, _level);
		SerializeUtils.WriteInt(stream, _vip);
		// Each long field must be read back with ReadLong, since a width mismatch would shift
		// every field after it.
		SerializeUtils.WriteLong(stream, _offlineTime);
		SerializeUtils.WriteLong(stream, _meetTime);
	}

	/// <summary>
	/// The field order here is the wire contract. Inserting a field means adding it at the same
	/// position in Serialize.
	/// </summary>
	public void Deserialize(System.IO.Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_playerName = SerializeUtils.ReadString(stream);
		_characterId = SerializeUtils.ReadInt(stream);
		_stageLevel = SerializeUtils.ReadInt(stream);
		_growthLevel = SerializeUtils.ReadInt(stream);
		_level = SerializeUtils.ReadInt(stream);
		_vip = SerializeUtils.ReadInt(stream);
		_offlineTime = SerializeUtils.ReadLong(stream);
		_meetTime = SerializeUtils.ReadLong(stream);
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}

	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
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

	public int Level {
		get { return _level; }
		set { _level = value; }
	}

	public int Vip {
		get { return _vip; }
		set { _vip = value; }
	}

	public long OfflineTime {
		get { return _offlineTime; }
		set { _offlineTime = value; }
	}

	public long MeetTime {
		get { return _meetTime; }
		set { _meetTime = value; }
	}
}
