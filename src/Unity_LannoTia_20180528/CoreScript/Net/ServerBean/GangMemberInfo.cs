/*
 * Describes one gang member on the wire: identity, progress and activity figures, plus a list of
 * character snapshots. Serialize writes each field in declaration order, ending with the character
 * count narrowed to a short and each CharacterSyncInfo as a nested bean. Deserialize reads them
 * back in exactly that order, so adding or reordering a field needs matching edits in both methods
 * and on the other end.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 帮派成员 </summary>
public class GangMemberInfo : IMessageSerialize {
	private long _playerId;
	private string _name;
	private int _level;
	private int _vip;
	/// <summary>
	/// As a byte, the job value ranges from 0 to 255. By the note beside it, sorting members by
	/// ascending Job puts the leader, value 1, first.
	/// </summary>
	private byte _job; // 职位，1 为帮主，数字越小职位越高
	private int _fightPower;
	private int _character;
	private int _stageLevel;
	private int _growthLevel;
	/// <summary>
	/// Test online status by comparing with -1 exactly. This class attaches no meaning to any other
	/// value and passes it through unchanged.
	/// </summary>
	private long _offlineTime; // -1在线
	private int _todayActive;
	private int _totalActive;
	private int _activiyTimes;
	private int _gangBuildPoint;
	private int _gangExp;
	/// <summary>
	/// Deserialize adds to this list without clearing it, so reusing an instance stacks entries.
	/// GetCharacters hands out this same list, so edits made through it appear in the next
	/// Serialize.
	/// </summary>
	private List<CharacterSyncInfo> _characters = new List<CharacterSyncInfo>();
	public GangMemberInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteString(stream, _name);
		SerializeUtils.WriteInt(stream, _level);
		SerializeUtils.WriteInt(stream, _vip);
		SerializeUtils.WriteByte(stream, _job);
		SerializeUtils.WriteInt(stream, _fightPower);
		SerializeUtils.WriteInt(stream, _character);
		SerializeUtils.WriteInt(stream, _stageLevel);
		SerializeUtils.WriteInt(stream, _growthLevel);
		SerializeUtils.WriteLong(stream, _offlineTime);
		SerializeUtils.WriteInt(stream, _todayActive);
		SerializeUtils.WriteInt(stream, _totalActive);
		SerializeUtils.WriteInt(stream, _activiyTimes);
		SerializeUtils.WriteInt(stream, _gangBuildPoint);
		SerializeUtils.WriteInt(stream, _gangExp);
		// The cast keeps only 16 bits of the count. The list must hold at most 32767 entries for
		// Deserialize to read back the same number.
		SerializeUtils.WriteShort(stream, (short)_characters.Count);
		foreach (CharacterSyncInfo i__characters in _characters) {
			SerializeUtils.WriteBean(stream, i__characters);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_name = SerializeUtils.ReadString(stream);
		_level = SerializeUtils.ReadInt(stream);
		_vip = SerializeUtils.ReadInt(stream);
		_job = SerializeUtils.ReadByte(stream);
		_fightPower = SerializeUtils.ReadInt(stream);
		_character = SerializeUtils.ReadInt(stream);
		_stageLevel = SerializeUtils.ReadInt(stream);
		_growthLevel = SerializeUtils.ReadInt(stream);
		_offlineTime = SerializeUtils.ReadLong(stream);
		_todayActive = SerializeUtils.ReadInt(stream);
		_totalActive = SerializeUtils.ReadInt(stream);
		_activiyTimes = SerializeUtils.ReadInt(stream);
		_gangBuildPoint = SerializeUtils.ReadInt(stream);
		_gangExp = SerializeUtils.ReadInt(stream);
		// If the count read here is zero or negative, the loop body never runs and the list stays
		// as it was.
		int _characters_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _characters_length; i++) {
			_characters.Add(SerializeUtils.ReadBean<CharacterSyncInfo>(stream));
		}
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}

	public string Name {
		get { return _name; }
		set { _name = value; }
	}

	public int Level {
		get { return _level; }
		set { _level = value; }
	}

	public int Vip {
		get { return _vip; }
		set { _vip = value; }
	}

	public byte Job {
		get { return _job; }
		set { _job = value; }
	}

	public int FightPower {
		get { return _fightPower; }
		set { _fightPower = value; }
	}

	public int Character {
		get { return _character; }
		set { _character = value; }
	}

	public int StageLevel {
		get { return _stageLevel; }
		set { _stageLevel = value; }
	}

	public int GrowthLevel {
		get { return _growthLevel; }
		set { _growthLevel = value; }
	}

	public long OfflineTime {
		get { return _offlineTime; }
		set { _offlineTime = value; }
	}

	public int TodayActive {
		get { return _todayActive; }
		set { _todayActive = value; }
	}

	public int TotalActive {
		get { return _totalActive; }
		set { _totalActive = value; }
	}

	public int ActiviyTimes {
		get { return _activiyTimes; }
		set { _activiyTimes = value; }
	}

	public int GangBuildPoint {
		get { return _gangBuildPoint; }
		set { _gangBuildPoint = value; }
	}

	public int GangExp {
		get { return _gangExp; }
		set { _gangExp = value; }
	}

	public List<CharacterSyncInfo> GetCharacters() {
		return _characters;
	}
	public void SetCharacters(List<CharacterSyncInfo> characters) {
		_characters = characters;
	}
}
