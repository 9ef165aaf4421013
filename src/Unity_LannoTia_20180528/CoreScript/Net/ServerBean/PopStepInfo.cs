/*
 * Describes one pop step as the cleared element indices, the score added and the generated
 * elements, serialized in that order. Each list is prefixed by its count as a short.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 消除步骤 </summary>
public class PopStepInfo : IMessageSerialize {
	private List<int> _clearElementIndexList = new List<int>();
	private int _addScore;
	private List<PopElementInfo> _generatedElementList = new List<PopElementInfo>();
	public PopStepInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		// The count is cast to short, so the reader gets the same length back only while the list
		// holds at most 32767 entries.
		SerializeUtils.WriteShort(stream, (short)_clearElementIndexList.Count);
		foreach (int i__clearElementIndexList in _clearElementIndexList) {
			SerializeUtils.WriteInt(stream, i__clearElementIndexList);
		}
		SerializeUtils.WriteInt(stream, _addScore);
		SerializeUtils.WriteShort(stream, (short)_generatedElementList.Count);
		foreach (PopElementInfo i__generatedElementList in _generatedElementList) {
			SerializeUtils.WriteBean(stream, i__generatedElementList);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		// Each count is read before its elements. For example, a stored 2 followed by the ints 5
		// and 9 yields the index list [5, 9].
		int _clearElementIndexList_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _clearElementIndexList_length; i++) {
			_clearElementIndexList.Add(SerializeUtils.ReadInt(stream));
		}
		_addScore = SerializeUtils.ReadInt(stream);
		int _generatedElementList_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _generatedElementList_length; i++) {
			// Generated elements come after the score, matching Serialize. Reordering either side
			// shifts every later field into the wrong place.
			_generatedElementList.Add(SerializeUtils.ReadBean<PopElementInfo>(stream));
		}
	}

	public List<int> GetClearElementIndexList() {
		return _clearElementIndexList;
	}
	public void SetClearElementIndexList(List<int> clearElementIndexList) {
		_clearElementIndexList = clearElementIndexList;
	}

	public int AddScore {
		get { return _addScore; }
		set { _addScore = value; }
	}

	public List<PopElementInfo> GetGeneratedElementList() {
		return _generatedElementList;
	}
	public void SetGeneratedElementList(List<PopElementInfo> generatedElementList) {
		_generatedElementList = generatedElementList;
	}
}
