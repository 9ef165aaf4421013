/*
 * Reports a gang operation outcome as two ints, operation then result, followed by a long gang id.
 */
using System.IO;

public class ResGangOperationResultMessage : Message {
	private int _operation; // GangOperation
	private int _result; // GangOperationResult
	private long _gangId;
	public ResGangOperationResultMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _operation);
		SerializeUtils.WriteInt(stream, _result);
		// The gang id comes last and uses the long helpers; its position after the two ints must
		// be the same on both sides.
		SerializeUtils.WriteLong(stream, _gangId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_operation = SerializeUtils.ReadInt(stream);
		_result = SerializeUtils.ReadInt(stream);
		_gangId = SerializeUtils.ReadLong(stream);
	}

	public int Operation {
		get { return _operation; }
		set { _operation = value; }
	}

	public int Result {
		get { return _result; }
		set { _result = value; }
	}

	public long GangId {
		get { return _gangId; }
		set { _gangId = value; }
	}

	public override int GetId() {
		return 160203;
	}
}
