/*
 * Assigns a job to a gang member: the long player id is written first, then the job as an int, and
 * the reads follow the same order.
 */
using System.IO;

public class ReqGangSetJobMessage : Message {
	private long _playerId;
	private int _job;
	public ReqGangSetJobMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteInt(stream, _job);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_job = SerializeUtils.ReadInt(stream);
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}

	public int Job {
		get { return _job; }
		set { _job = value; }
	}

	public override int GetId() {
		return 160109;
	}
}
