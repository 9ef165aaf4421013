/*
 * Sends a particle id, a one-byte operate type and an int count. The layout is int, byte, int.
 */
using System.IO;

public class ReqNuclearFusionMessage : Message {
	private int _particleId;
	private byte _operateType;
	private int _num;
	public ReqNuclearFusionMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _particleId);
		// The middle field must stay a byte in both methods. Otherwise the following int is read
		// from the wrong position.
		SerializeUtils.WriteByte(stream, _operateType);
		SerializeUtils.WriteInt(stream, _num);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_particleId = SerializeUtils.ReadInt(stream);
		_operateType = SerializeUtils.ReadByte(stream);
		_num = SerializeUtils.ReadInt(stream);
	}

	public int ParticleId {
		get { return _particleId; }
		set { _particleId = value; }
	}

	public byte OperateType {
		get { return _operateType; }
		set { _operateType = value; }
	}

	public int Num {
		get { return _num; }
		set { _num = value; }
	}

	public override int GetId() {
		return 118201;
	}
}
