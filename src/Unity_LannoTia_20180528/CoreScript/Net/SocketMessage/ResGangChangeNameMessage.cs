/*
 * Returns the rename result code together with a name string, with the int written before the
 * string.
 */
using System.IO;

public class ResGangChangeNameMessage : Message {
	private int _result; // ChangeGangNameResult
	/// <summary>
	/// Not initialized, so it is null until assigned or read from the stream.
	/// </summary>
	private string _name;
	public ResGangChangeNameMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _result);
		SerializeUtils.WriteString(stream, _name);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_result = SerializeUtils.ReadInt(stream);
		_name = SerializeUtils.ReadString(stream);
	}

	public int Result {
		get { return _result; }
		set { _result = value; }
	}

	public string Name {
		get { return _name; }
		set { _name = value; }
	}

	public override int GetId() {
		return 160206;
	}
}
