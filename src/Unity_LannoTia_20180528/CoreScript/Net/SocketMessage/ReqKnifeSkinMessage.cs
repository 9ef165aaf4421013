/*
 * Carries three ints: skin id, date number and type. Serialize and Deserialize walk them in the
 * same order, so each undoes the other.
 */
using System.IO;

public class ReqKnifeSkinMessage : Message {
	private int _skinid;
	private int _dateNum;
	private int _type;
	public ReqKnifeSkinMessage() {
	}

	/// <summary>
	/// This order is the wire layout. Any field added, removed or moved here must be changed at the
	/// same position in Deserialize.
	/// </summary>
	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _skinid);
		SerializeUtils.WriteInt(stream, _dateNum);
		SerializeUtils.WriteInt(stream, _type);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_skinid = SerializeUtils.ReadInt(stream);
		_dateNum = SerializeUtils.ReadInt(stream);
		_type = SerializeUtils.ReadInt(stream);
	}

	public int Skinid {
		get { return _skinid; }
		set { _skinid = value; }
	}

	public int DateNum {
		get { return _dateNum; }
		set { _dateNum = value; }
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}

	public override int GetId() {
		return 116202;
	}
}
