/*
 * Carries the peak arena state: nine ints in a fixed order, the opponent bean, then the fought
 * team ids and the fight records as two length-prefixed lists. Nothing but the identical field
 * order in Serialize and Deserialize ties bytes to fields, so reordering one side shifts every
 * later value. _opponent is written whatever _hasOpponent holds, so a reader can tell a real
 * opponent apart only through HasOpponent.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 巅峰竞技场的信息(cause：0 请求，1 搜到对手，2 放弃，3 一场战斗结束)：积分，段位，本轮胜负，结算剩余时间(秒)，对手，打过的对手队伍，战斗记录 </summary>
public class ResTopArenaInfoMessage : Message {
	private int _cause;
	private int _score;
	private int _preScore;
	private int _grade;
	private int _win;
	private int _lose;
	private int _undecided;
	private int _settlementLeftTime;
	private int _hasOpponent;
	/// <summary>
	/// Starts as an empty bean, so a fresh message serializes an opponent without meeting a null.
	/// Deserialize replaces the instance rather than filling it.
	/// </summary>
	private TopArenaFightersInfo _opponent = new TopArenaFightersInfo();
	private List<int> _foughtTeams = new List<int>();
	private List<TopArenaFightRecord> _records = new List<TopArenaFightRecord>();
	public ResTopArenaInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _cause);
		SerializeUtils.WriteInt(stream, _score);
		SerializeUtils.WriteInt(stream, _preScore);
		SerializeUtils.WriteInt(stream, _grade);
		SerializeUtils.WriteInt(stream, _win);
		SerializeUtils.WriteInt(stream, _lose);
		SerializeUtils.WriteInt(stream, _undecided);
		SerializeUtils.WriteInt(stream, _settlementLeftTime);
		SerializeUtils.WriteInt(stream, _hasOpponent);
		SerializeUtils.WriteBean(stream, _opponent);
		// Each list count is a short, which caps both lists at 32767 entries.
		SerializeUtils.WriteShort(stream, (short)_foughtTeams.Count);
		foreach (int i__foughtTeams in _foughtTeams) {
			SerializeUtils.WriteInt(stream, i__foughtTeams);
		}
		SerializeUtils.WriteShort(stream, (short)_records.Count);
		foreach (TopArenaFightRecord i__records in _records) {
			SerializeUtils.WriteBean(stream, i__records);
		}
	}

	/// <summary>
	/// Appends to _foughtTeams and _records instead of clearing them, so reading into a reused
	/// instance mixes old and new entries. _opponent, by contrast, is replaced.
	/// </summary>
	public override void Deserialize(System.IO.Stream stream) {
		_cause = SerializeUtils.ReadInt(stream);
		_score = SerializeUtils.ReadInt(stream);
		_preScore = SerializeUtils.ReadInt(stream);
		_grade = SerializeUtils.ReadInt(stream);
		_win = SerializeUtils.ReadInt(stream);
		_lose = SerializeUtils.ReadInt(stream);
		_undecided = SerializeUtils.ReadInt(stream);
		_settlementLeftTime = SerializeUtils.ReadInt(stream);
		_hasOpponent = SerializeUtils.ReadInt(stream);
		_opponent = SerializeUtils.ReadBean<TopArenaFightersInfo>(stream);
		int _foughtTeams_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _foughtTeams_length; i++) {
			_foughtTeams.Add(SerializeUtils.ReadInt(stream));
		}
		int _records_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _records_length; i++) {
			_records.Add(SerializeUtils.ReadBean<TopArenaFightRecord>(stream));
		}
	}

	public int Cause {
		get { return _cause; }
		set { _cause = value; }
	}

	public int Score {
		get { return _score; }
		set { _score = value; }
	}

	public int PreScore {
		get { return _preScore; }
		set { _preScore = value; }
	}

	public int Grade {
		get { return _grade; }
		set { _grade = value; }
	}

	public int Win {
		get { return _win; }
		set { _win = value; }
	}

	public int Lose {
		get { return _lose; }
		set { _lose = value; }
	}

	public int Undecided {
		get { return _undecided; }
		set { _undecided = value; }
	}

	public int SettlementLeftTime {
		get { return _settlementLeftTime; }
		set { _settlementLeftTime = value; }
	}

	public int HasOpponent {
		get { return _hasOpponent; }
		set { _hasOpponent = value; }
	}

	public TopArenaFightersInfo Opponent {
		get { return _opponent; }
		set { _opponent = value; }
	}

	/// <summary>
	/// The getters hand out the live lists, so changes made through them show up in the next
	/// Serialize.
	/// </summary>
	public List<int> GetFoughtTeams() {
		return _foughtTeams;
	}
	public void SetFoughtTeams(List<int> foughtTeams) {
		_foughtTeams = foughtTeams;
	}

	public List<TopArenaFightRecord> GetRecords() {
		return _records;
	}
	public void SetRecords(List<TopArenaFightRecord> records) {
		_records = records;
	}

	public override int GetId() {
		return 264201;
	}
}
