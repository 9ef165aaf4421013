/*
 * Wraps one GangBagGetInfo bean, written and read as the sole payload.
 */
using System.IO;

public class ResGangBagGetInfoMessage : Message {
	/// <summary>
	/// Left uninitialized, so GetInfo returns null before Deserialize runs or a value is set.
	/// </summary>
	private GangBagGetInfo _getInfo;
	public ResGangBagGetInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteBean(stream, _getInfo);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_getInfo = SerializeUtils.ReadBean<GangBagGetInfo>(stream);
	}

	public GangBagGetInfo GetInfo {
		get { return _getInfo; }
		set { _getInfo = value; }
	}

	public override int GetId() {
		return 161202;
	}
}
