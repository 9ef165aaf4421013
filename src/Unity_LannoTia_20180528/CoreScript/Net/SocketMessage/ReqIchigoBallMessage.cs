/*
 * Sends road ids as a short count followed by that many ints. There is no setter, so callers fill
 * the list returned by GetRoadIds.
 */
using System.IO;
using System.Collections.Generic;

public class ReqIchigoBallMessage : Message {
	private List<int> _roadIds = new List<int>(); // 要新球的路
	public ReqIchigoBallMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_roadIds.Count);
		foreach (int i__roadIds in _roadIds) {
			SerializeUtils.WriteInt(stream, i__roadIds);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Reads append to the current list, so decoding into a reused instance keeps its earlier
		// road ids.
		int _roadIds_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _roadIds_length; i++) {
			_roadIds.Add(SerializeUtils.ReadInt(stream));
		}
	}

	public List<int> GetRoadIds() {
		return _roadIds;
	}

	public override int GetId() {
		return 315201;
	}
}
