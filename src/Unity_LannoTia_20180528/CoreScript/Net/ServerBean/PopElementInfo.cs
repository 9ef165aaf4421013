/*
 * Holds one pop element's index and value and writes or reads them as two ints, with the index
 * first.
 */
using System.IO;

/// <summary> 消除元素 </summary>
public class PopElementInfo : IMessageSerialize {
	private int _index;
	private int _value;
	public PopElementInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _index);
		SerializeUtils.WriteInt(stream, _value);
	}

	/// <summary>
	/// Reads in the same order Serialize writes, so the two methods must change together.
	/// </summary>
	public void Deserialize(System.IO.Stream stream) {
		_index = SerializeUtils.ReadInt(stream);
		_value = SerializeUtils.ReadInt(stream);
	}

	public int Index {
		get { return _index; }
		set { _index = value; }
	}

	public int Value {
		get { return _value; }
		set { _value = value; }
	}
}
