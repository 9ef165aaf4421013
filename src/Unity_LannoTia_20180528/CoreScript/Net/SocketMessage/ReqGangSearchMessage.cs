/*
 * Searches gangs by a long query id, which is the only field and uses the long write and read
 * routines.
 */
using System.IO;

public class ReqGangSearchMessage : Message {
	private long _queryId;
	public ReqGangSearchMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _queryId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_queryId = SerializeUtils.ReadLong(stream);
	}

	public long QueryId {
		get { return _queryId; }
		set { _queryId = value; }
	}

	public override int GetId() {
		return 160102;
	}
}
