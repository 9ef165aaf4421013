/*
 * Wraps one CampExtendInfo bean under id 126106. It is written and read as a single bean with
 * nothing else on the wire.
 */
using System.IO;

public class ResCampExtendInfoChangeMessage : Message {
	private CampExtendInfo _campInfo;
	public ResCampExtendInfoChangeMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteBean(stream, _campInfo);
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Overwrites the field with the bean that ReadBean returns.
		_campInfo = SerializeUtils.ReadBean<CampExtendInfo>(stream);
	}

	public CampExtendInfo CampInfo {
		get { return _campInfo; }
		set { _campInfo = value; }
	}

	public override int GetId() {
		return 126106;
	}
}
