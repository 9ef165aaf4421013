/*
 * Holds one arena defence record: a player name, a character id and its levels, a win flag, the
 * old and new rank, a fight time and a list of opponent characters. Serialize writes the name,
 * then seven ints, then a 16-bit count followed by one ArenaFightCharacterInfo bean per entry.
 * Deserialize mirrors that sequence exactly, so adding or moving a field means editing both
 * methods in step. The opponent list is shared live through its getter and setter.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 竞技场防守记录 </summary>
public class ArenaDefendInfo : IMessageSerialize {
	private string _playerName;
	private int _characterId;
	private int _characterStageLevel;
	private int _growthLevel;
	/// <summary>
	/// Carried as an int, not a bool, and written and read unchanged.
	/// </summary>
	private int _isWin;
	private int _oldRank;
	private int _newRank;
	private int _fightTime;
	private List<ArenaFightCharacterInfo> _oppoCharacterInfos = new List<ArenaFightCharacterInfo>();
	public ArenaDefendInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _characterStageLevel);
		SerializeUtils.WriteInt(stream, _growthLevel);
		SerializeUtils.WriteInt(stream, _isWin);
		SerializeUtils.WriteInt(stream, _oldRank);
		SerializeUtils.WriteInt(stream, _newRank);
		SerializeUtils.WriteInt(stream, _fightTime);
		// The count is cast to short, so the list must hold at most 32767 entries for the count to
		// match the beans that follow it on read.
		SerializeUtils.WriteShort(stream, (short)_oppoCharacterInfos.Count);
		foreach (ArenaFightCharacterInfo i__oppoCharacterInfos in _oppoCharacterInfos) {
			SerializeUtils.WriteBean(stream, i__oppoCharacterInfos);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		_playerName = SerializeUtils.ReadString(stream);
		_characterId = SerializeUtils.ReadInt(stream);
		_characterStageLevel = SerializeUtils.ReadInt(stream);
		_growthLevel = SerializeUtils.ReadInt(stream);
		_isWin = SerializeUtils.ReadInt(stream);
		_oldRank = SerializeUtils.ReadInt(stream);
		_newRank = SerializeUtils.ReadInt(stream);
		_fightTime = SerializeUtils.ReadInt(stream);
		// Entries are appended to the list already present, so Deserialize expects a freshly
		// constructed instance whose list is still empty.
		int _oppoCharacterInfos_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _oppoCharacterInfos_length; i++) {
			_oppoCharacterInfos.Add(SerializeUtils.ReadBean<ArenaFightCharacterInfo>(stream));
		}
	}

	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}

	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}

	public int CharacterStageLevel {
		get { return _characterStageLevel; }
		set { _characterStageLevel = value; }
	}

	public int GrowthLevel {
		get { return _growthLevel; }
		set { _growthLevel = value; }
	}

	public int IsWin {
		get { return _isWin; }
		set { _isWin = value; }
	}

	public int OldRank {
		get { return _oldRank; }
		set { _oldRank = value; }
	}

	public int NewRank {
		get { return _newRank; }
		set { _newRank = value; }
	}

	public int FightTime {
		get { return _fightTime; }
		set { _fightTime = value; }
	}

	public List<ArenaFightCharacterInfo> GetOppoCharacterInfos() {
		return _oppoCharacterInfos;
	}
	/// <summary>
	/// Replaces the list reference outright. A null list would make Serialize fail when it reads
	/// Count.
	/// </summary>
	public void SetOppoCharacterInfos(List<ArenaFightCharacterInfo> oppoCharacterInfos) {
		_oppoCharacterInfos = oppoCharacterInfos;
	}
}
