/*
 * Sends a flag int followed by the gang name string, and Deserialize reads them in the same order.
 */
using System.IO;

public class ReqCreateGangMessage : Message {
	private int _flag;
	/// <summary>
	/// Starts null until Name is set; this class passes whatever it holds straight to WriteString.
	/// </summary>
	private string _name;
	public ReqCreateGangMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _flag);
		SerializeUtils.WriteString(stream, _name);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_flag = SerializeUtils.ReadInt(stream);
		_name = SerializeUtils.ReadString(stream);
	}

	public int Flag {
		get { return _flag; }
		set { _flag = value; }
	}

	public string Name {
		get { return _name; }
		set { _name = value; }
	}

	public override int GetId() {
		return 160105;
	}
}
