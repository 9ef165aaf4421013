/*
 * Wraps one SoulTrialOppenentInfo bean, written with WriteBean and read with ReadBean, with the
 * result assigned to the field. The property gets or replaces it.
 */
using System.IO;

public class ResSoulTrialOppenentMessage : Message {
	private SoulTrialOppenentInfo _soulTrialOppenent;
	public ResSoulTrialOppenentMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteBean(stream, _soulTrialOppenent);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_soulTrialOppenent = SerializeUtils.ReadBean<SoulTrialOppenentInfo>(stream);
	}

	public SoulTrialOppenentInfo SoulTrialOppenent {
		get { return _soulTrialOppenent; }
		set { _soulTrialOppenent = value; }
	}

	public override int GetId() {
		return 112104;
	}
}
