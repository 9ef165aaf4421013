/*
 * Reports a stage result as two ints, stage id then an int success flag. Serialize writes them and
 * Deserialize reads them back in that same order.
 */
using System.IO;

public class ReqMemoryRoadFinishMessage : Message {
	private int _stageId;
	private int _isSuccess;
	public ReqMemoryRoadFinishMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _stageId);
		SerializeUtils.WriteInt(stream, _isSuccess);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_stageId = SerializeUtils.ReadInt(stream);
		_isSuccess = SerializeUtils.ReadInt(stream);
	}

	public int StageId {
		get { return _stageId; }
		set { _stageId = value; }
	}

	public int IsSuccess {
		get { return _isSuccess; }
		set { _isSuccess = value; }
	}

	public override int GetId() {
		return 313201;
	}
}
