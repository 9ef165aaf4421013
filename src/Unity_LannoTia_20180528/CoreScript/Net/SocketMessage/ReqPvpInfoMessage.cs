/*
 * Sends a single int system type as the whole payload. Serialize writes it, Deserialize reads it
 * back, and GetId fixes the type id.
 */
using System.IO;

/// <summary> 限时擂台、武道会、蝴蝶玩法(system：SystemType)的信息 </summary>
public class ReqPvpInfoMessage : Message {
	private int _systemType;
	public ReqPvpInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _systemType);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_systemType = SerializeUtils.ReadInt(stream);
	}

	public int SystemType {
		get { return _systemType; }
		set { _systemType = value; }
	}

	public override int GetId() {
		return 265101;
	}
}
