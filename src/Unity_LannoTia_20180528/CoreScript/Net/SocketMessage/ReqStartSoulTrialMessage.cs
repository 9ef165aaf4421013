/*
 * Sends a trial id and a character id as two ints. Both are plain ints, so the order Serialize
 * writes them (trial first) must match the order Deserialize reads them.
 */
using System.IO;

public class ReqStartSoulTrialMessage : Message {
	private int _trialId;
	private int _characterId;
	public ReqStartSoulTrialMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _trialId);
		SerializeUtils.WriteInt(stream, _characterId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_trialId = SerializeUtils.ReadInt(stream);
		_characterId = SerializeUtils.ReadInt(stream);
	}

	public int TrialId {
		get { return _trialId; }
		set { _trialId = value; }
	}

	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}

	public override int GetId() {
		return 112201;
	}
}
