/*
 * Packs one escort cargo run for the wire: the player id as a long, the name as a string and six
 * ints, then a 16-bit count followed by that many character beans. Serialize and Deserialize walk
 * the fields in the same fixed order, and each nested ArenaFightCharacterInfo is handed to
 * SerializeUtils.WriteBean or ReadBean. The character list is shared by reference with callers
 * through GetCharacters and SetCharacters, so edits made through either are what the next
 * Serialize sends.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 护送中的镖车：玩家，星级，奖励类型(SystemType)，已运送时间和总时间(秒)，是否已被打劫，护送的角色 </summary>
public class EscortCargoInfo : IMessageSerialize {
	private long _playerID;
	private string _playerName;
	private int _playerLevel;
	private int _starNum;
	private int _rewardSystem;
	private int _passTime;
	private int _totalTime;
	/// <summary>
	/// Kept as an int rather than a bool, and it travels with WriteInt and ReadInt like the
	/// counters around it.
	/// </summary>
	private int _isRobbed;
	private List<ArenaFightCharacterInfo> _characters = new List<ArenaFightCharacterInfo>();
	public EscortCargoInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _playerID);
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _playerLevel);
		SerializeUtils.WriteInt(stream, _starNum);
		SerializeUtils.WriteInt(stream, _rewardSystem);
		SerializeUtils.WriteInt(stream, _passTime);
		SerializeUtils.WriteInt(stream, _totalTime);
		SerializeUtils.WriteInt(stream, _isRobbed);
		// The count is read from the list before any item is written, so the list must not be null
		// here; a list of two characters writes the count 2 and then two beans.
		SerializeUtils.WriteShort(stream, (short)_characters.Count);
		foreach (ArenaFightCharacterInfo i__characters in _characters) {
			SerializeUtils.WriteBean(stream, i__characters);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		_playerID = SerializeUtils.ReadLong(stream);
		_playerName = SerializeUtils.ReadString(stream);
		_playerLevel = SerializeUtils.ReadInt(stream);
		_starNum = SerializeUtils.ReadInt(stream);
		_rewardSystem = SerializeUtils.ReadInt(stream);
		_passTime = SerializeUtils.ReadInt(stream);
		_totalTime = SerializeUtils.ReadInt(stream);
		_isRobbed = SerializeUtils.ReadInt(stream);
		// Characters are appended to whatever the list already holds, so deserializing into a
		// reused instance keeps the old entries ahead of the new ones.
		int _characters_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _characters_length; i++) {
			_characters.Add(SerializeUtils.ReadBean<ArenaFightCharacterInfo>(stream));
		}
	}

	public long PlayerID {
		get { return _playerID; }
		set { _playerID = value; }
	}

	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}

	public int PlayerLevel {
		get { return _playerLevel; }
		set { _playerLevel = value; }
	}

	public int StarNum {
		get { return _starNum; }
		set { _starNum = value; }
	}

	public int RewardSystem {
		get { return _rewardSystem; }
		set { _rewardSystem = value; }
	}

	public int PassTime {
		get { return _passTime; }
		set { _passTime = value; }
	}

	public int TotalTime {
		get { return _totalTime; }
		set { _totalTime = value; }
	}

	public int IsRobbed {
		get { return _isRobbed; }
		set { _isRobbed = value; }
	}

	public List<ArenaFightCharacterInfo> GetCharacters() {
		return _characters;
	}
	/// <summary>
	/// This stores the caller's list itself, not a copy, so later changes the caller makes to it
	/// are what Serialize sends.
	/// </summary>
	public void SetCharacters(List<ArenaFightCharacterInfo> characters) {
		_characters = characters;
	}
}
