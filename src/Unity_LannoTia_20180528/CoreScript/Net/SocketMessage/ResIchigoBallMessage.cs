/*
 * Carries a list of RoadBall beans followed by five scalar fields, written and read in the same
 * fixed order. Only the list has a short count prefix; the rest are plain ints and one string. The
 * list has a getter but no setter, so code that builds this message fills it through GetBalls.
 */
using System.IO;
using System.Collections.Generic;

public class ResIchigoBallMessage : Message {
	private List<RoadBall> _balls = new List<RoadBall>(); // 各路(下标)的新球
	private int _isRefreshTimeBall;
	private int _isRight; // 时间球从右边来
	/// <summary>
	/// Starts as an empty string, not null, so a message that never sets it still has a value to
	/// write.
	/// </summary>
	private string _timeBallUid = string.Empty;
	private int _score; // 本次试炼到现在的得分
	private int _leftTime; // 剩余秒数
	public ResIchigoBallMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_balls.Count);
		foreach (RoadBall i__balls in _balls) {
			SerializeUtils.WriteBean(stream, i__balls);
		}
		SerializeUtils.WriteInt(stream, _isRefreshTimeBall);
		SerializeUtils.WriteInt(stream, _isRight);
		SerializeUtils.WriteString(stream, _timeBallUid);
		SerializeUtils.WriteInt(stream, _score);
		SerializeUtils.WriteInt(stream, _leftTime);
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Reads append to the list, so deserialize into a new instance. The read order here must
		// stay in step with Serialize.
		int _balls_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _balls_length; i++) {
			_balls.Add(SerializeUtils.ReadBean<RoadBall>(stream));
		}
		_isRefreshTimeBall = SerializeUtils.ReadInt(stream);
		_isRight = SerializeUtils.ReadInt(stream);
		_timeBallUid = SerializeUtils.ReadString(stream);
		_score = SerializeUtils.ReadInt(stream);
		_leftTime = SerializeUtils.ReadInt(stream);
	}

	public List<RoadBall> GetBalls() {
		return _balls;
	}

	public int IsRefreshTimeBall {
		get { return _isRefreshTimeBall; }
		set { _isRefreshTimeBall = value; }
	}

	public int IsRight {
		get { return _isRight; }
		set { _isRight = value; }
	}

	public string TimeBallUid {
		get { return _timeBallUid; }
		set { _timeBallUid = value; }
	}

	public int Score {
		get { return _score; }
		set { _score = value; }
	}

	public int LeftTime {
		get { return _leftTime; }
		set { _leftTime = value; }
	}

	public override int GetId() {
		return 315101;
	}
}
