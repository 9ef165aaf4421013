/*
 * Carries the opponent id as a long, so WriteLong and ReadLong pair up here rather than the int
 * calls used for most ids.
 */
using System.IO;

/// <summary> 挑战竞技场对手 </summary>
public class ReqArenaChallengeMessage : Message {
	private long _opponentId;
	public ReqArenaChallengeMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _opponentId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_opponentId = SerializeUtils.ReadLong(stream);
	}

	public long OpponentId {
		get { return _opponentId; }
		set { _opponentId = value; }
	}

	public override int GetId() {
		return 259102;
	}
}
