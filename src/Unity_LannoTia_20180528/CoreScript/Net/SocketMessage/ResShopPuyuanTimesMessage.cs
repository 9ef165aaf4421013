/*
 * Carries one int times count for the Puyuan shop, written and read alone, with a constant message
 * id.
 */
using System.IO;

public class ResShopPuyuanTimesMessage : Message {
	private int _times;
	public ResShopPuyuanTimesMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _times);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_times = SerializeUtils.ReadInt(stream);
	}

	public int Times {
		get { return _times; }
		set { _times = value; }
	}

	public override int GetId() {
		return 107104;
	}
}
