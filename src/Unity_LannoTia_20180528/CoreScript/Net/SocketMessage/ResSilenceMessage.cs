/*
 * Carries one long, the mute duration, written and read as the only value, with a constant message
 * id.
 */
using System.IO;

public class ResSilenceMessage : Message {
	private long _silenceDuration; // 禁言时长(毫秒)
	public ResSilenceMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _silenceDuration);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_silenceDuration = SerializeUtils.ReadLong(stream);
	}

	public long SilenceDuration {
		get { return _silenceDuration; }
		set { _silenceDuration = value; }
	}

	public override int GetId() {
		return 104104;
	}
}
