/*
 * Wraps one CampInfo bean under id 126102. It is written and read as a single bean and nothing
 * else.
 */
using System.IO;

public class ResCampInfoChangeMessage : Message {
	private CampInfo _campInfo;
	public ResCampInfoChangeMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteBean(stream, _campInfo);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_campInfo = SerializeUtils.ReadBean<CampInfo>(stream);
	}

	/// <summary>
	/// The property has the same name as its type, CampInfo. Inside this class, that name resolves
	/// to the property.
	/// </summary>
	public CampInfo CampInfo {
		get { return _campInfo; }
		set { _campInfo = value; }
	}

	public override int GetId() {
		return 126102;
	}
}
