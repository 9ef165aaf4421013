/*
 * Holds two ints, id then level, written and read in the same order; it implements
 * IMessageSerialize to be nested in other payloads, and has no GetId of its own.
 */
using System.IO;

/// <summary> 建筑 </summary>
public class BuildInfo : IMessageSerialize {
	private int _id; // 建筑id
	private int _level; // 建筑等级
	public BuildInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _id);
		SerializeUtils.WriteInt(stream, _level);
	}

	public void Deserialize(System.IO.Stream stream) {
		_id = SerializeUtils.ReadInt(stream);
		_level = SerializeUtils.ReadInt(stream);
	}

	public int Id {
		get { return _id; }
		set { _id = value; }
	}

	public int Level {
		get { return _level; }
		set { _level = value; }
	}
}
