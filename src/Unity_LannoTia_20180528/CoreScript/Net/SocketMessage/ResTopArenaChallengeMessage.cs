/*
 * Challenge reply holding a single int result code, written and read as one int.
 */
using System.IO;

/// <summary> 挑战对手队伍的结果：0 成功，1 没有对手或队伍已打过 </summary>
public class ResTopArenaChallengeMessage : Message {
	private int _result;
	public ResTopArenaChallengeMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _result);
	}

	public override void Deserialize(System.IO.Stream stream) {
		// The value is stored as received, with no check against the documented codes.
		_result = SerializeUtils.ReadInt(stream);
	}

	public int Result {
		get { return _result; }
		set { _result = value; }
	}

	public override int GetId() {
		return 264202;
	}
}
