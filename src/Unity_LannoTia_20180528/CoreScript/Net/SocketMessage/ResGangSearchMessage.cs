/*
 * Wraps a single GangInfo bean as the search result payload.
 */
using System.IO;

public class ResGangSearchMessage : Message {
	private GangInfo _gangInfo; // 没有时为空
	public ResGangSearchMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteBean(stream, _gangInfo);
	}

	/// <summary>
	/// Replaces the field with whatever ReadBean returns, discarding any previous value.
	/// </summary>
	public override void Deserialize(System.IO.Stream stream) {
		_gangInfo = SerializeUtils.ReadBean<GangInfo>(stream);
	}

	public GangInfo GangInfo {
		get { return _gangInfo; }
		set { _gangInfo = value; }
	}

	public override int GetId() {
		return 160202;
	}
}
