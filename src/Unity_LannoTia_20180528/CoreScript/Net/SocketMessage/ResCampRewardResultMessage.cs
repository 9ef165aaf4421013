/*
 * Carries a camp id and a result code under id 126103. Both are ints, written and read with the
 * camp id first.
 */
using System.IO;

public class ResCampRewardResultMessage : Message {
	private int _campId;
	private int _result;
	public ResCampRewardResultMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _campId);
		SerializeUtils.WriteInt(stream, _result);
	}

	public override void Deserialize(System.IO.Stream stream) {
		// The read order mirrors Serialize. Reversing it would swap the camp id and the result.
		_campId = SerializeUtils.ReadInt(stream);
		_result = SerializeUtils.ReadInt(stream);
	}

	public int CampId {
		get { return _campId; }
		set { _campId = value; }
	}

	public int Result {
		get { return _result; }
		set { _result = value; }
	}

	public override int GetId() {
		return 126103;
	}
}
