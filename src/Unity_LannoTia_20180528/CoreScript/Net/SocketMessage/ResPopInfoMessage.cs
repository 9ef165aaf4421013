/*
 * Carries three ints, a step count, a score and a ratio, then a short-counted list of ints for the
 * map. Serialize and Deserialize keep that order.
 */
using System.Collections.Generic;
using System.IO;

public class ResPopInfoMessage : Message {
	private int _stepNum;
	private int _score;
	private int _payStepRatio;
	/// <summary>
	/// Each entry is a plain int written with WriteInt; the list has no bean structure.
	/// </summary>
	private List<int> _mapInfo = new List<int>();
	public ResPopInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _stepNum);
		SerializeUtils.WriteInt(stream, _score);
		SerializeUtils.WriteInt(stream, _payStepRatio);
		SerializeUtils.WriteShort(stream, (short)_mapInfo.Count);
		foreach (int i__mapInfo in _mapInfo) {
			SerializeUtils.WriteInt(stream, i__mapInfo);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_stepNum = SerializeUtils.ReadInt(stream);
		_score = SerializeUtils.ReadInt(stream);
		_payStepRatio = SerializeUtils.ReadInt(stream);
		// Map ints append to the list, and a negative count reads none.
		int _mapInfo_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _mapInfo_length; i++) {
			_mapInfo.Add(SerializeUtils.ReadInt(stream));
		}
	}

	public int StepNum {
		get { return _stepNum; }
		set { _stepNum = value; }
	}

	public int Score {
		get { return _score; }
		set { _score = value; }
	}

	public int PayStepRatio {
		get { return _payStepRatio; }
		set { _payStepRatio = value; }
	}

	public List<int> GetMapInfo() {
		return _mapInfo;
	}
	/// <summary>
	/// Replaces the list reference, and null would make Serialize fail on Count.
	/// </summary>
	public void SetMapInfo(List<int> mapInfo) {
		_mapInfo = mapInfo;
	}

	public override int GetId() {
		return 120101;
	}
}
