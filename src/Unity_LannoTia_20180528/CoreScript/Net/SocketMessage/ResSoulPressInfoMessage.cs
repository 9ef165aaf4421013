/*
 * Carries a soul press id and the remaining effect time as two ints, id first, written and read in
 * the same order with a constant message id.
 */
using System.IO;

public class ResSoulPressInfoMessage : Message {
	private int _soulPressId;
	private int _effectLeftTime;
	public ResSoulPressInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _soulPressId);
		SerializeUtils.WriteInt(stream, _effectLeftTime);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_soulPressId = SerializeUtils.ReadInt(stream);
		_effectLeftTime = SerializeUtils.ReadInt(stream);
	}

	public int SoulPressId {
		get { return _soulPressId; }
		set { _soulPressId = value; }
	}

	public int EffectLeftTime {
		get { return _effectLeftTime; }
		set { _effectLeftTime = value; }
	}

	public override int GetId() {
		return 114101;
	}
}
