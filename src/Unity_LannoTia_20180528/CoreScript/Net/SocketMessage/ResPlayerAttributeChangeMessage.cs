/*
 * Carries three ints, an attribute type, its new value and a health-recovery countdown, in that
 * fixed stream order.
 */
using System.IO;

/// <summary> 玩家属性(PlayerAttributeType)的新值 </summary>
public class ResPlayerAttributeChangeMessage : Message {
	private int _attributeType;
	/// <summary>
	/// Interpreted according to _attributeType; this class stores it as a plain int for every
	/// attribute.
	/// </summary>
	private int _value;
	private int _recoverHealthLeftTime; // 体力变化时: 距下次恢复体力的秒数
	public ResPlayerAttributeChangeMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _attributeType);
		SerializeUtils.WriteInt(stream, _value);
		SerializeUtils.WriteInt(stream, _recoverHealthLeftTime);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_attributeType = SerializeUtils.ReadInt(stream);
		_value = SerializeUtils.ReadInt(stream);
		// The countdown is read on every message, whatever the attribute type, so the field is
		// always present on the stream.
		_recoverHealthLeftTime = SerializeUtils.ReadInt(stream);
	}

	public int AttributeType {
		get { return _attributeType; }
		set { _attributeType = value; }
	}

	public int Value {
		get { return _value; }
		set { _value = value; }
	}

	public int RecoverHealthLeftTime {
		get { return _recoverHealthLeftTime; }
		set { _recoverHealthLeftTime = value; }
	}

	public override int GetId() {
		return 100108;
	}
}
