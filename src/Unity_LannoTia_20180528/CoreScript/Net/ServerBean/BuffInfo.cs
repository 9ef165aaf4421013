/*
 * Carries one buff as three ints (id, level, enhance). Serialize writes them in that order and
 * Deserialize reads them in the same order, so both methods must keep matching sequences.
 */
using System.IO;

/// <summary> 全局buff </summary>
public class BuffInfo : IMessageSerialize {
	private int _id;
	private int _level;
	/// <summary>
	/// Example: a stored 1500 stands for 1500/10000, that is 15%.
	/// </summary>
	private int _enhance; // 万分比
	public BuffInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _id);
		SerializeUtils.WriteInt(stream, _level);
		SerializeUtils.WriteInt(stream, _enhance);
	}

	public void Deserialize(System.IO.Stream stream) {
		_id = SerializeUtils.ReadInt(stream);
		_level = SerializeUtils.ReadInt(stream);
		_enhance = SerializeUtils.ReadInt(stream);
	}

	public int Id {
		get { return _id; }
		set { _id = value; }
	}

	public int Level {
		get { return _level; }
		set { _level = value; }
	}

	public int Enhance {
		get { return _enhance; }
		set { _enhance = value; }
	}
}
