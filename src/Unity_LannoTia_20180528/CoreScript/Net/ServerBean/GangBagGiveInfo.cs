/*
 * Holds two ints, type then remaining count, which are serialized and deserialized in that order.
 */
using System.IO;

/// <summary> 帮派红包投喂信息 </summary>
public class GangBagGiveInfo : IMessageSerialize {
	private int _type; // 食用类型 1普通食物；2特殊食物
	private int _lastNum; // 剩余次数
	public GangBagGiveInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteInt(stream, _lastNum);
	}

	public void Deserialize(System.IO.Stream stream) {
		_type = SerializeUtils.ReadInt(stream);
		_lastNum = SerializeUtils.ReadInt(stream);
	}

	/// <summary>
	/// The type is stored as given, and values other than 1 or 2 are not rejected here.
	/// </summary>
	public int Type {
		get { return _type; }
		set { _type = value; }
	}

	public int LastNum {
		get { return _lastNum; }
		set { _lastNum = value; }
	}
}
