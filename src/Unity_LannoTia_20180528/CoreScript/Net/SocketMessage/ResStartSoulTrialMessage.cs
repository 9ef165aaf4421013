/*
 * Reply to starting a soul trial, made of two ints written and read in a fixed order: the success
 * code, then the trial id.
 */
using System.IO;

public class ResStartSoulTrialMessage : Message {
	private int _success; // 0成功
	private int _trialId;
	public ResStartSoulTrialMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _success);
		SerializeUtils.WriteInt(stream, _trialId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Field order must match Serialize: the success code first, then the trial id.
		_success = SerializeUtils.ReadInt(stream);
		_trialId = SerializeUtils.ReadInt(stream);
	}

	public int Success {
		get { return _success; }
		set { _success = value; }
	}

	public int TrialId {
		get { return _trialId; }
		set { _trialId = value; }
	}

	public override int GetId() {
		return 112105;
	}
}
