/*
 * Sends one int type as the entire payload. Serialize writes it, and Deserialize overwrites the
 * field with the value read.
 */
using System.IO;

/// <summary> 泡温泉：温泉类型(BuffSystemType：普通温泉、药浴) </summary>
public class ReqSpringMessage : Message {
	private int _type;
	public ReqSpringMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _type);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_type = SerializeUtils.ReadInt(stream);
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}

	public override int GetId() {
		return 186101;
	}
}
