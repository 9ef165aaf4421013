/*
 * Lists completed ids as a short count followed by that many ints, and Deserialize reads the count
 * and then loops to rebuild the list.
 */
using System.Collections.Generic;
using System.IO;

public class ResFreshGuideInfoMessage : Message {
	private List<int> _completedIds = new List<int>();
	public ResFreshGuideInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		// SetCompletedIds must not be given null, because Count is read here.
		SerializeUtils.WriteShort(stream, (short)_completedIds.Count);
		foreach (int i__completedIds in _completedIds) {
			SerializeUtils.WriteInt(stream, i__completedIds);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		// A count of 0 or a negative short makes the loop below run zero times.
		int _completedIds_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _completedIds_length; i++) {
			_completedIds.Add(SerializeUtils.ReadInt(stream));
		}
	}

	public List<int> GetCompletedIds() {
		return _completedIds;
	}
	public void SetCompletedIds(List<int> completedIds) {
		_completedIds = completedIds;
	}

	public override int GetId() {
		return 213101;
	}
}
