/*
 * Sends a single int flag as the full payload. Serialize writes it and Deserialize reads it back
 * into the same field.
 */
using System.IO;

/// <summary> 升阶杀戮之力 </summary>
public class ReqUpgradeDeathPowerMessage : Message {
	private int _isFast; // 1: 快速升阶(特权卡)，星够几阶升几阶
	public ReqUpgradeDeathPowerMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _isFast);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_isFast = SerializeUtils.ReadInt(stream);
	}

	public int IsFast {
		get { return _isFast; }
		set { _isFast = value; }
	}

	public override int GetId() {
		return 178101;
	}
}
