/*
 * Holds a PVP status snapshot made of seven ints. Serialize and Deserialize walk the fields in one
 * fixed order: system type, left times, score, win times, lose times, max win times, then period.
 * Both sides of the wire must use that sequence, because reordering either method shifts every
 * later value into the wrong field. The properties are plain get/set wrappers over the fields.
 */
using System.IO;

/// <summary> 限时擂台、武道会、蝴蝶玩法的信息：剩余次数，积分，胜负次数(限时擂台：连胜和失败次数)，最高连胜，时段(限时擂台：当天的规则；武道会：赛季的时段) </summary>
public class ResPvpInfoMessage : Message {
	private int _systemType;
	private int _leftTimes;
	private int _score;
	private int _winTimes;
	private int _loseTimes;
	private int _maxWinTimes;
	private int _period;
	public ResPvpInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _systemType);
		SerializeUtils.WriteInt(stream, _leftTimes);
		SerializeUtils.WriteInt(stream, _score);
		SerializeUtils.WriteInt(stream, _winTimes);
		SerializeUtils.WriteInt(stream, _loseTimes);
		SerializeUtils.WriteInt(stream, _maxWinTimes);
		SerializeUtils.WriteInt(stream, _period);
	}

	/// <summary>
	/// No length prefix or count is read here. Exactly seven ints are consumed, so the stream must
	/// hold all of them.
	/// </summary>
	public override void Deserialize(System.IO.Stream stream) {
		_systemType = SerializeUtils.ReadInt(stream);
		_leftTimes = SerializeUtils.ReadInt(stream);
		_score = SerializeUtils.ReadInt(stream);
		_winTimes = SerializeUtils.ReadInt(stream);
		_loseTimes = SerializeUtils.ReadInt(stream);
		_maxWinTimes = SerializeUtils.ReadInt(stream);
		_period = SerializeUtils.ReadInt(stream);
	}

	public int SystemType {
		get { return _systemType; }
		set { _systemType = value; }
	}

	public int LeftTimes {
		get { return _leftTimes; }
		set { _leftTimes = value; }
	}

	public int Score {
		get { return _score; }
		set { _score = value; }
	}

	public int WinTimes {
		get { return _winTimes; }
		set { _winTimes = value; }
	}

	public int LoseTimes {
		get { return _loseTimes; }
		set { _loseTimes = value; }
	}

	public int MaxWinTimes {
		get { return _maxWinTimes; }
		set { _maxWinTimes = value; }
	}

	public int Period {
		get { return _period; }
		set { _period = value; }
	}

	public override int GetId() {
		return 265201;
	}
}
