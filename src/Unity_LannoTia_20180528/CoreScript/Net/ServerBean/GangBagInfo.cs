/*
 * Summarizes one gang red packet: the id as a long, the type as an int, the owner name as a string
 * and the received copies as an int. GangBagTimeInfo embeds it as a nested bean, so this field
 * order is part of that message as well.
 */
using System.IO;

/// <summary> 帮派红包 </summary>
public class GangBagInfo : IMessageSerialize {
	private long _bagId;
	private int _type;
	private string _ownerName;
	private int _receivedCopy;
	public GangBagInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _bagId);
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteString(stream, _ownerName);
		SerializeUtils.WriteInt(stream, _receivedCopy);
	}

	public void Deserialize(System.IO.Stream stream) {
		_bagId = SerializeUtils.ReadLong(stream);
		_type = SerializeUtils.ReadInt(stream);
		_ownerName = SerializeUtils.ReadString(stream);
		_receivedCopy = SerializeUtils.ReadInt(stream);
	}

	public long BagId {
		get { return _bagId; }
		set { _bagId = value; }
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}

	public string OwnerName {
		get { return _ownerName; }
		set { _ownerName = value; }
	}

	public int ReceivedCopy {
		get { return _receivedCopy; }
		set { _receivedCopy = value; }
	}
}
