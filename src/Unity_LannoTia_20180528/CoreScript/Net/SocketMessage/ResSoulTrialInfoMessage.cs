/*
 * Wraps one SoulTrialInfo bean, written and read through the bean helpers. The property gets or
 * replaces the instance it holds.
 */
using System.IO;

public class ResSoulTrialInfoMessage : Message {
	private SoulTrialInfo _soulTrialInfo;
	public ResSoulTrialInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteBean(stream, _soulTrialInfo);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_soulTrialInfo = SerializeUtils.ReadBean<SoulTrialInfo>(stream);
	}

	public SoulTrialInfo SoulTrialInfo {
		get { return _soulTrialInfo; }
		set { _soulTrialInfo = value; }
	}

	public override int GetId() {
		return 112101;
	}
}
