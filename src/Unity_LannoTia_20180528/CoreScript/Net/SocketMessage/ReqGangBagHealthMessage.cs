/*
 * Carries one long bag id, written by WriteLong and read by ReadLong, with no other fields.
 */
using System.IO;

public class ReqGangBagHealthMessage : Message {
	private long _bagId;
	public ReqGangBagHealthMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _bagId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_bagId = SerializeUtils.ReadLong(stream);
	}

	public long BagId {
		get { return _bagId; }
		set { _bagId = value; }
	}

	public override int GetId() {
		return 161104;
	}
}
