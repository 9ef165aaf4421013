/*
 * Records one top arena fight: a long record id, two ints for fight time and win, a result string,
 * a score change, then the two sides as TopArenaFightersInfo beans. Serialize and Deserialize
 * share this order, with our side always before the opponent.
 */
using System.IO;

/// <summary> 巅峰竞技场战斗记录 </summary>
public class TopArenaFightRecord : IMessageSerialize {
	private long _recordId;
	private int _fightTime; // 分钟
	/// <summary>
	/// Stored as an int rather than a bool and passed through unchanged.
	/// </summary>
	private int _isWin;
	private string _result;
	private int _scoreChange;
	/// <summary>
	/// Both fighter fields start null and are filled by the setters or by ReadBean in Deserialize.
	/// </summary>
	private TopArenaFightersInfo _myCharacter;
	private TopArenaFightersInfo _oppoCharacter;
	public TopArenaFightRecord() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _recordId);
		SerializeUtils.WriteInt(stream, _fightTime);
		SerializeUtils.WriteInt(stream, _isWin);
		SerializeUtils.WriteString(stream, _result);
		SerializeUtils.WriteInt(stream, _scoreChange);
		SerializeUtils.WriteBean(stream, _myCharacter);
		SerializeUtils.WriteBean(stream, _oppoCharacter);
	}

	public void Deserialize(System.IO.Stream stream) {
		_recordId = SerializeUtils.ReadLong(stream);
		_fightTime = SerializeUtils.ReadInt(stream);
		_isWin = SerializeUtils.ReadInt(stream);
		_result = SerializeUtils.ReadString(stream);
		_scoreChange = SerializeUtils.ReadInt(stream);
		// The two fighters have the same type, so only their order tells them apart. Swapping
		// these reads would swap the sides.
		_myCharacter = SerializeUtils.ReadBean<TopArenaFightersInfo>(stream);
		_oppoCharacter = SerializeUtils.ReadBean<TopArenaFightersInfo>(stream);
	}

	public long RecordId {
		get { return _recordId; }
		set { _recordId = value; }
	}

	public int FightTime {
		get { return _fightTime; }
		set { _fightTime = value; }
	}

	public int IsWin {
		get { return _isWin; }
		set { _isWin = value; }
	}

	public string Result {
		get { return _result; }
		set { _result = value; }
	}

	public int ScoreChange {
		get { return _scoreChange; }
		set { _scoreChange = value; }
	}

	public TopArenaFightersInfo MyCharacter {
		get { return _myCharacter; }
		set { _myCharacter = value; }
	}

	public TopArenaFightersInfo OppoCharacter {
		get { return _oppoCharacter; }
		set { _oppoCharacter = value; }
	}
}
