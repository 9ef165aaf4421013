/*
 * Carries answer-event state under id 119101: eight ints followed by a short-counted list of
 * AnswerRewardState beans. Serialize and Deserialize handle the eight ints in one fixed sequence,
 * from answer id through over time, and only then handle the list. A change to any field has to be
 * made in both methods at the same position, or every field after it reads the wrong bytes.
 */
using System.Collections.Generic;
using System.IO;

public class ResAnswerInfoMessage : Message {
	private int _answerId;
	private int _answerNumber;
	private int _round;
	private int _lastKey;
	private int _rightNum;
	private int _leftTime;
	private int _openLeftTime;
	private int _overTime;
	private List<AnswerRewardState> _rewardState = new List<AnswerRewardState>();
	public ResAnswerInfoMessage() {
	}

	/// <summary>
	/// Field order on the wire: answer id, answer number, round, last key, right count, left time,
	/// open left time, over time, then the reward-state list.
	/// </summary>
	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _answerId);
		SerializeUtils.WriteInt(stream, _answerNumber);
		SerializeUtils.WriteInt(stream, _round);
		SerializeUtils.WriteInt(stream, _lastKey);
		SerializeUtils.WriteInt(stream, _rightNum);
		SerializeUtils.WriteInt(stream, _leftTime);
		SerializeUtils.WriteInt(stream, _openLeftTime);
		SerializeUtils.WriteInt(stream, _overTime);
		// The list count is cast to short, so the list needs fewer than 32768 entries to
		// round-trip.
		SerializeUtils.WriteShort(stream, (short)_rewardState.Count);
		foreach (AnswerRewardState i__rewardState in _rewardState) {
			SerializeUtils.WriteBean(stream, i__rewardState);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_answerId = SerializeUtils.ReadInt(stream);
		_answerNumber = SerializeUtils.ReadInt(stream);
		_round = SerializeUtils.ReadInt(stream);
		_lastKey = SerializeUtils.ReadInt(stream);
		_rightNum = SerializeUtils.ReadInt(stream);
		_leftTime = SerializeUtils.ReadInt(stream);
		_openLeftTime = SerializeUtils.ReadInt(stream);
		_overTime = SerializeUtils.ReadInt(stream);
		// The length is read into an int, and that many beans are then appended to the existing
		// list.
		int _rewardState_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewardState_length; i++) {
			_rewardState.Add(SerializeUtils.ReadBean<AnswerRewardState>(stream));
		}
	}

	public int AnswerId {
		get { return _answerId; }
		set { _answerId = value; }
	}

	public int AnswerNumber {
		get { return _answerNumber; }
		set { _answerNumber = value; }
	}

	public int Round {
		get { return _round; }
		set { _round = value; }
	}

	public int LastKey {
		get { return _lastKey; }
		set { _lastKey = value; }
	}

	public int RightNum {
		get { return _rightNum; }
		set { _rightNum = value; }
	}

	public int LeftTime {
		get { return _leftTime; }
		set { _leftTime = value; }
	}

	public int OpenLeftTime {
		get { return _openLeftTime; }
		set { _openLeftTime = value; }
	}

	public int OverTime {
		get { return _overTime; }
		set { _overTime = value; }
	}

	public List<AnswerRewardState> GetRewardState() {
		return _rewardState;
	}
	/// <summary>
	/// Replaces the list reference rather than copying its entries into the current list.
	/// </summary>
	public void SetRewardState(List<AnswerRewardState> rewardState) {
		_rewardState = rewardState;
	}

	public override int GetId() {
		return 119101;
	}
}
