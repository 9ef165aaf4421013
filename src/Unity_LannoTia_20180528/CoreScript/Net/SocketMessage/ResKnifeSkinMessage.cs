/*
 * Carries a single int, RsultSkin, written and read as the message's only value.
 */
using System.IO;

public class ResKnifeSkinMessage : Message {
	private int _rsultSkin;
	public ResKnifeSkinMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _rsultSkin);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_rsultSkin = SerializeUtils.ReadInt(stream);
	}

	public int RsultSkin {
		get { return _rsultSkin; }
		set { _rsultSkin = value; }
	}

	public override int GetId() {
		return 116103;
	}
}
