/*
 * Holds a list of skill ids, sent as a 16-bit count followed by one int per id. For ids [3, 7],
 * Serialize writes 2, 3, 7 and Deserialize appends 3 and 7.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 助战技能 </summary>
public class AssistSkillInfo : IMessageSerialize {
	private List<int> _id = new List<int>();
	public AssistSkillInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_id.Count);
		foreach (int i__id in _id) {
			SerializeUtils.WriteInt(stream, i__id);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		int _id_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _id_length; i++) {
			_id.Add(SerializeUtils.ReadInt(stream));
		}
	}

	public List<int> GetId() {
		return _id;
	}
	public void SetId(List<int> id) {
		_id = id;
	}
}
