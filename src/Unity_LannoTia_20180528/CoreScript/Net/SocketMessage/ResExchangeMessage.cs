/*
 * Reports an exchange outcome as three ints (type, amount gained and critical multiplier), written
 * and read in that order.
 */
using System.IO;

public class ResExchangeMessage : Message {
	private int _type; // 兑换类型(ExchangeType)
	private int _count; // 得到的金币或体力
	/// <summary>
	/// Only carried; no code here combines it with Count.
	/// </summary>
	private int _ratio; // 暴击倍数
	public ResExchangeMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteInt(stream, _count);
		SerializeUtils.WriteInt(stream, _ratio);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_type = SerializeUtils.ReadInt(stream);
		_count = SerializeUtils.ReadInt(stream);
		_ratio = SerializeUtils.ReadInt(stream);
	}

	/// <summary>
	/// Exposes the raw int; mapping it to ExchangeType is left to the caller.
	/// </summary>
	public int Type {
		get { return _type; }
		set { _type = value; }
	}

	public int Count {
		get { return _count; }
		set { _count = value; }
	}

	public int Ratio {
		get { return _ratio; }
		set { _ratio = value; }
	}

	public override int GetId() {
		return 283102;
	}
}
