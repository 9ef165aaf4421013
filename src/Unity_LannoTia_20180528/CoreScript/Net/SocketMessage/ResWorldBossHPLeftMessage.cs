/*
 * Carries a single value, the boss HP left, written and read as one int.
 */
using System.IO;

public class ResWorldBossHPLeftMessage : Message {
	private int _hpLeft;
	public ResWorldBossHPLeftMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _hpLeft);
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Zero is stored like any other value; no check happens here.
		_hpLeft = SerializeUtils.ReadInt(stream);
	}

	public int HpLeft {
		get { return _hpLeft; }
		set { _hpLeft = value; }
	}

	public override int GetId() {
		return 124101;
	}
}
