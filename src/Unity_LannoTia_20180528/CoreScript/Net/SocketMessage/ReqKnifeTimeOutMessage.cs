/*
 * Wraps a single int skin id. Serialize writes it as the whole payload, Deserialize restores it,
 * and GetId gives the fixed type id.
 */
using System.IO;

public class ReqKnifeTimeOutMessage : Message {
	private int _skinId;
	public ReqKnifeTimeOutMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _skinId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_skinId = SerializeUtils.ReadInt(stream);
	}

	public int SkinId {
		get { return _skinId; }
		set { _skinId = value; }
	}

	public override int GetId() {
		return 116203;
	}
}
