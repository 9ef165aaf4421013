/*
 * Carries a single int result as the whole payload, written and read as is; its codes are not
 * interpreted here.
 */
using System.IO;

public class ResExchangeCodeRewardMessage : Message {
	private int _result;
	public ResExchangeCodeRewardMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _result);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_result = SerializeUtils.ReadInt(stream);
	}

	public int Result {
		get { return _result; }
		set { _result = value; }
	}

	public override int GetId() {
		return 126104;
	}
}
