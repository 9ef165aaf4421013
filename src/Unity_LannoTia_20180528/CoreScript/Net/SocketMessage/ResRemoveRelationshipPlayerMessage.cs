/*
 * Holds a result int, a relationship type int, and then a list of long player ids sent as a short
 * count and the ids. Deserialize reads the same fields in the same sequence.
 */
using System.Collections.Generic;
using System.IO;

public class ResRemoveRelationshipPlayerMessage : Message {
	private int _result;
	private int _relationshipType;
		private List<long> _playerId = new List<long>();
	public ResRemoveRelationshipPlayerMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _result);
		SerializeUtils.WriteInt(stream, _relationshipType);
		// For example, two ids produce a count of 2 followed by two longs, so the reader loops
		// twice.
		SerializeUtils.WriteShort(stream, (short)_playerId.Count);
		foreach (long i__playerId in _playerId) {
			SerializeUtils.WriteLong(stream, i__playerId);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_result = SerializeUtils.ReadInt(stream);
		_relationshipType = SerializeUtils.ReadInt(stream);
		int _playerId_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _playerId_length; i++) {
			_playerId.Add(SerializeUtils.ReadLong(stream));
		}
	}

	public int Result {
		get { return _result; }
		set { _result = value; }
	}

	public int RelationshipType {
		get { return _relationshipType; }
		set { _relationshipType = value; }
	}

	/// <summary>
	/// This returns the live list, and replacing it with SetPlayerId changes what Serialize writes.
	/// </summary>
	public List<long> GetPlayerId() {
		return _playerId;
	}
	public void SetPlayerId(List<long> playerId) {
		_playerId = playerId;
	}

	public override int GetId() {
		return 223103;
	}
}
