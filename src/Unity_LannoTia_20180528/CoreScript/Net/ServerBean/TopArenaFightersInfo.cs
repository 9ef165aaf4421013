/*
 * Describes one top arena fighter: two strings and three ints of player data, then a short-counted
 * list of TopArenaOpponentCharacterInfo teams. Serialize writes the strings and ints in their
 * interleaved order before the list, and Deserialize reads them back the same way. Each team entry
 * holds its own list of ArenaFightCharacterInfo, so one fighter carries nested lists.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 巅峰竞技场对手 </summary>
public class TopArenaFightersInfo : IMessageSerialize {
	private string _playerName;
	private int _playerLevel;
	private string _serverName;
	private int _grade;
	private int _score;
	/// <summary>
	/// Starts empty, so a new fighter serializes with a zero count. The getter returns this live
	/// list.
	/// </summary>
	private List<TopArenaOpponentCharacterInfo> _opponentCharacterInfos = new List<TopArenaOpponentCharacterInfo>();
	public TopArenaFightersInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _playerLevel);
		SerializeUtils.WriteString(stream, _serverName);
		SerializeUtils.WriteInt(stream, _grade);
		SerializeUtils.WriteInt(stream, _score);
		// The team count is cast to short and precedes the teams. For example, two teams write
		// count 2 and then two beans, which Deserialize reads back in that order.
		SerializeUtils.WriteShort(stream, (short)_opponentCharacterInfos.Count);
		foreach (TopArenaOpponentCharacterInfo i__opponentCharacterInfos in _opponentCharacterInfos) {
			SerializeUtils.WriteBean(stream, i__opponentCharacterInfos);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		_playerName = SerializeUtils.ReadString(stream);
		_playerLevel = SerializeUtils.ReadInt(stream);
		_serverName = SerializeUtils.ReadString(stream);
		_grade = SerializeUtils.ReadInt(stream);
		_score = SerializeUtils.ReadInt(stream);
		int _opponentCharacterInfos_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _opponentCharacterInfos_length; i++) {
			_opponentCharacterInfos.Add(SerializeUtils.ReadBean<TopArenaOpponentCharacterInfo>(stream));
		}
	}

	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}

	public int PlayerLevel {
		get { return _playerLevel; }
		set { _playerLevel = value; }
	}

	public string ServerName {
		get { return _serverName; }
		set { _serverName = value; }
	}

	public int Grade {
		get { return _grade; }
		set { _grade = value; }
	}

	public int Score {
		get { return _score; }
		set { _score = value; }
	}

	public List<TopArenaOpponentCharacterInfo> GetOpponentCharacterInfos() {
		return _opponentCharacterInfos;
	}
	public void SetOpponentCharacterInfos(List<TopArenaOpponentCharacterInfo> opponentCharacterInfos) {
		_opponentCharacterInfos = opponentCharacterInfos;
	}
}
