/*
 * Applies to a gang identified by a long id, the single field written and read with the long
 * routines.
 */
using System.IO;

public class ReqGangApplyMessage : Message {
	private long _gangId;
	public ReqGangApplyMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _gangId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_gangId = SerializeUtils.ReadLong(stream);
	}

	public long GangId {
		get { return _gangId; }
		set { _gangId = value; }
	}

	public override int GetId() {
		return 160103;
	}
}
