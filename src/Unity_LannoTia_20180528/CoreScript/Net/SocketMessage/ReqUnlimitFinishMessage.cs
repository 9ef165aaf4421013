/*
 * Reports an unlimit result as three ints: id, success flag and mop type. They are written and
 * read in that order, so the two methods share one layout.
 */
using System.IO;

public class ReqUnlimitFinishMessage : Message {
	private int _unlimitId;
	private int _isSuccess;
	private int _mopType; // 0: 战斗, 1: 扫荡, 2: 快速扫荡
	public ReqUnlimitFinishMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _unlimitId);
		SerializeUtils.WriteInt(stream, _isSuccess);
		// Mop type is the last int. Any new field placed after it must be appended at the same
		// spot in Deserialize too.
		SerializeUtils.WriteInt(stream, _mopType);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_unlimitId = SerializeUtils.ReadInt(stream);
		_isSuccess = SerializeUtils.ReadInt(stream);
		_mopType = SerializeUtils.ReadInt(stream);
	}

	public int UnlimitId {
		get { return _unlimitId; }
		set { _unlimitId = value; }
	}

	public int IsSuccess {
		get { return _isSuccess; }
		set { _isSuccess = value; }
	}

	public int MopType {
		get { return _mopType; }
		set { _mopType = value; }
	}

	public override int GetId() {
		return 314201;
	}
}
