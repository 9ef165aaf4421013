/*
 * Pairs the rob result code with the affected cargo bean, writing the int before the bean and
 * reading them back in the same order.
 */
using System.IO;

/// <summary> 打劫的结果：0 成功(被打劫的镖车)，1 没有打劫次数，2 镖车不在或已被打劫，3 不能打劫自己 </summary>
public class ResEscortRobMessage : Message {
	private int _result;
	/// <summary>
	/// Starts as an empty instance, so Serialize has a cargo bean to write even if none has been
	/// assigned.
	/// </summary>
	private EscortCargoInfo _cargo = new EscortCargoInfo();
	public ResEscortRobMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _result);
		SerializeUtils.WriteBean(stream, _cargo);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_result = SerializeUtils.ReadInt(stream);
		_cargo = SerializeUtils.ReadBean<EscortCargoInfo>(stream);
	}

	public int Result {
		get { return _result; }
		set { _result = value; }
	}

	public EscortCargoInfo Cargo {
		get { return _cargo; }
		set { _cargo = value; }
	}

	public override int GetId() {
		return 259205;
	}
}
