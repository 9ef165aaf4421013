/*
 * Sends two ints, guide type then operation type, and Serialize and Deserialize use the same
 * order, which makes up the whole wire layout.
 */
using System.IO;

public class ReqSaveGuideScoreInfoMessage : Message {
	private int _guideType;
	private int _operationType;
	public ReqSaveGuideScoreInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		// The order here must match Deserialize, or the two values land in each other's fields.
		SerializeUtils.WriteInt(stream, _guideType);
		SerializeUtils.WriteInt(stream, _operationType);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_guideType = SerializeUtils.ReadInt(stream);
		_operationType = SerializeUtils.ReadInt(stream);
	}

	public int GuideType {
		get { return _guideType; }
		set { _guideType = value; }
	}

	public int OperationType {
		get { return _operationType; }
		set { _operationType = value; }
	}

	public override int GetId() {
		return 213204;
	}
}
