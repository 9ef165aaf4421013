/*
 * Result of a swap move, laid out as four ints (result, step count, score, _die) followed by the
 * map as a length-prefixed int list and the clear steps as a length-prefixed bean list. Serialize
 * and Deserialize walk the fields in the same fixed order, so a new field has to be added at the
 * same position in both.
 */
using System.Collections.Generic;
using System.IO;

public class ResSwapResultMessage : Message {
	private int _result;
	private int _stepNum;
	private int _score;
	private int _die;
	private List<int> _mapInfo = new List<int>();
	private List<PopStepInfo> _clearStepList = new List<PopStepInfo>();
	public ResSwapResultMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _result);
		SerializeUtils.WriteInt(stream, _stepNum);
		SerializeUtils.WriteInt(stream, _score);
		SerializeUtils.WriteInt(stream, _die);
		// The short count prefix limits the map to at most 32767 cells, each written as its own
		// int.
		SerializeUtils.WriteShort(stream, (short)_mapInfo.Count);
		foreach (int i__mapInfo in _mapInfo) {
			SerializeUtils.WriteInt(stream, i__mapInfo);
		}
		SerializeUtils.WriteShort(stream, (short)_clearStepList.Count);
		foreach (PopStepInfo i__clearStepList in _clearStepList) {
			SerializeUtils.WriteBean(stream, i__clearStepList);
		}
	}

	/// <summary>
	/// Appends to the lists rather than clearing them, so a reused instance would keep cells from
	/// an earlier read.
	/// </summary>
	public override void Deserialize(System.IO.Stream stream) {
		_result = SerializeUtils.ReadInt(stream);
		_stepNum = SerializeUtils.ReadInt(stream);
		_score = SerializeUtils.ReadInt(stream);
		_die = SerializeUtils.ReadInt(stream);
		int _mapInfo_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _mapInfo_length; i++) {
			_mapInfo.Add(SerializeUtils.ReadInt(stream));
		}
		int _clearStepList_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _clearStepList_length; i++) {
			_clearStepList.Add(SerializeUtils.ReadBean<PopStepInfo>(stream));
		}
	}

	public int Result {
		get { return _result; }
		set { _result = value; }
	}

	public int StepNum {
		get { return _stepNum; }
		set { _stepNum = value; }
	}

	public int Score {
		get { return _score; }
		set { _score = value; }
	}

	public int Die {
		get { return _die; }
		set { _die = value; }
	}

	/// <summary>
	/// Returns the live list; edits made through it change what Serialize writes.
	/// </summary>
	public List<int> GetMapInfo() {
		return _mapInfo;
	}
	public void SetMapInfo(List<int> mapInfo) {
		_mapInfo = mapInfo;
	}

	public List<PopStepInfo> GetClearStepList() {
		return _clearStepList;
	}
	public void SetClearStepList(List<PopStepInfo> clearStepList) {
		_clearStepList = clearStepList;
	}

	public override int GetId() {
		return 120102;
	}
}
