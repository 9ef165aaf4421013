/*
 * Answers gang join requests: the approval int goes first, then the player id as a long, and
 * Deserialize reads them back in that order.
 */
using System.IO;

public class ReqGangDealApplyMessage : Message {
	private int _approved; // 1 同意 0 拒绝
	private long _playerId; // -1 为全部申请
	public ReqGangDealApplyMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _approved);
		// Because the two fields have different widths, reading the long first would misalign both
		// values.
		SerializeUtils.WriteLong(stream, _playerId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_approved = SerializeUtils.ReadInt(stream);
		_playerId = SerializeUtils.ReadLong(stream);
	}

	public int Approved {
		get { return _approved; }
		set { _approved = value; }
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}

	public override int GetId() {
		return 160107;
	}
}
