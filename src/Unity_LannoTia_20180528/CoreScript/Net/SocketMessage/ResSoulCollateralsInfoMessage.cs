/*
 * Carries a collaterals id and a cooldown time as two ints, id first. Both methods keep that
 * order, and each property wraps one field without conversion.
 */
using System.IO;

public class ResSoulCollateralsInfoMessage : Message {
	private int _collateralsId;
	private int _cdTime;
	public ResSoulCollateralsInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _collateralsId);
		SerializeUtils.WriteInt(stream, _cdTime);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_collateralsId = SerializeUtils.ReadInt(stream);
		_cdTime = SerializeUtils.ReadInt(stream);
	}

	public int CollateralsId {
		get { return _collateralsId; }
		set { _collateralsId = value; }
	}

	public int CdTime {
		get { return _cdTime; }
		set { _cdTime = value; }
	}

	public override int GetId() {
		return 115101;
	}
}
