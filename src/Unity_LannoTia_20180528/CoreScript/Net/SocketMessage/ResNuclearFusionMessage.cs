/*
 * Carries two ints, ReturnInfo and Type, followed by one ItemInfo bean, written and read in that
 * order.
 */
using System.IO;

public class ResNuclearFusionMessage : Message {
	private int _returnInfo;
	private int _type;
	/// <summary>
	/// Starts null, so only Deserialize or the setter gives it a value before Serialize writes it.
	/// </summary>
	private ItemInfo _itemInfo;
	public ResNuclearFusionMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _returnInfo);
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteBean(stream, _itemInfo);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_returnInfo = SerializeUtils.ReadInt(stream);
		_type = SerializeUtils.ReadInt(stream);
		_itemInfo = SerializeUtils.ReadBean<ItemInfo>(stream);
	}

	public int ReturnInfo {
		get { return _returnInfo; }
		set { _returnInfo = value; }
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}

	public ItemInfo ItemInfo {
		get { return _itemInfo; }
		set { _itemInfo = value; }
	}

	public override int GetId() {
		return 118101;
	}
}
