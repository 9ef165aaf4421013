/*
 * Describes an arena opponent: a long player id, name, level, gang name, rank and the characters
 * they field. Serialize writes those scalars in declaration order, then a 16-bit count followed by
 * one ArenaFightCharacterInfo per entry. Deserialize reads the same sequence back.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 竞技场对手 </summary>
public class ArenaOpponentInfo : IMessageSerialize {
	/// <summary>
	/// This id is the only 64-bit field here and goes through the long helpers. Switching it to an
	/// int helper on one side would shift every later field.
	/// </summary>
	private long _playerId;
	private string _playerName;
	private int _playerLevel;
	private string _gangName;
	private int _rank;
	private List<ArenaFightCharacterInfo> _oppoCharacterInfos = new List<ArenaFightCharacterInfo>();
	public ArenaOpponentInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _playerLevel);
		SerializeUtils.WriteString(stream, _gangName);
		SerializeUtils.WriteInt(stream, _rank);
		SerializeUtils.WriteShort(stream, (short)_oppoCharacterInfos.Count);
		foreach (ArenaFightCharacterInfo i__oppoCharacterInfos in _oppoCharacterInfos) {
			SerializeUtils.WriteBean(stream, i__oppoCharacterInfos);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_playerName = SerializeUtils.ReadString(stream);
		_playerLevel = SerializeUtils.ReadInt(stream);
		_gangName = SerializeUtils.ReadString(stream);
		_rank = SerializeUtils.ReadInt(stream);
		// Reads the count first, then exactly that many beans, and appends them to the existing
		// list. Use a fresh instance so earlier entries are not mixed in.
		int _oppoCharacterInfos_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _oppoCharacterInfos_length; i++) {
			_oppoCharacterInfos.Add(SerializeUtils.ReadBean<ArenaFightCharacterInfo>(stream));
		}
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}

	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}

	public int PlayerLevel {
		get { return _playerLevel; }
		set { _playerLevel = value; }
	}

	public string GangName {
		get { return _gangName; }
		set { _gangName = value; }
	}

	public int Rank {
		get { return _rank; }
		set { _rank = value; }
	}

	public List<ArenaFightCharacterInfo> GetOppoCharacterInfos() {
		return _oppoCharacterInfos;
	}
	public void SetOppoCharacterInfos(List<ArenaFightCharacterInfo> oppoCharacterInfos) {
		_oppoCharacterInfos = oppoCharacterInfos;
	}
}
