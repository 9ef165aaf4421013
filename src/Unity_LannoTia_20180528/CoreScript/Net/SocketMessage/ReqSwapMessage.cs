/*
 * Carries a list of int indices. Serialize writes a short count followed by each int, and
 * Deserialize reads them back by looping that many times.
 */
using System.Collections.Generic;
using System.IO;

public class ReqSwapMessage : Message {
	private List<int> _indexList = new List<int>();
	public ReqSwapMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_indexList.Count);
		foreach (int i__indexList in _indexList) {
			SerializeUtils.WriteInt(stream, i__indexList);
		}
	}

	/// <summary>
	/// Reads append to the current list. A count of 3 makes the loop read three ints, and only a
	/// fresh instance ends up holding exactly those three.
	/// </summary>
	public override void Deserialize(System.IO.Stream stream) {
		int _indexList_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _indexList_length; i++) {
			_indexList.Add(SerializeUtils.ReadInt(stream));
		}
	}

	public List<int> GetIndexList() {
		return _indexList;
	}
	public void SetIndexList(List<int> indexList) {
		_indexList = indexList;
	}

	public override int GetId() {
		return 120201;
	}
}
