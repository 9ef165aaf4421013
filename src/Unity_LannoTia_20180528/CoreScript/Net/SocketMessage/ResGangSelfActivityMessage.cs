/*
 * Wraps one GangSelfActivityInfo bean, which is the whole payload in both directions.
 */
using System.IO;

public class ResGangSelfActivityMessage : Message {
	/// <summary>
	/// Has no default instance, so the property returns null until it is set or deserialized.
	/// </summary>
	private GangSelfActivityInfo _selfActivityInfo;
	public ResGangSelfActivityMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteBean(stream, _selfActivityInfo);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_selfActivityInfo = SerializeUtils.ReadBean<GangSelfActivityInfo>(stream);
	}

	public GangSelfActivityInfo SelfActivityInfo {
		get { return _selfActivityInfo; }
		set { _selfActivityInfo = value; }
	}

	public override int GetId() {
		return 160207;
	}
}
