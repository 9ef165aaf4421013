/*
 * Opens a gang instance by id; that int is the only value written and read, and the class does not
 * check it.
 */
using System.IO;

/// <summary> 开启帮派活动(副本) </summary>
public class ReqGangInstanceOpenMessage : Message {
	private int _instanceId;
	public ReqGangInstanceOpenMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _instanceId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_instanceId = SerializeUtils.ReadInt(stream);
	}

	public int InstanceId {
		get { return _instanceId; }
		set { _instanceId = value; }
	}

	public override int GetId() {
		return 163101;
	}
}
