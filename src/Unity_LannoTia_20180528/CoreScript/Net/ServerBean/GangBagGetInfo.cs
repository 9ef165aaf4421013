/*
 * Lists who claimed one gang red packet: the packet id as a long and its type as an int, then a
 * 16-bit count and that many GangBagReceiveInfo beans, in the same order for writing and reading.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 帮派红包领取详情 </summary>
public class GangBagGetInfo : IMessageSerialize {
	private long _bagId;
	private int _bagType;
	private List<GangBagReceiveInfo> _infoList = new List<GangBagReceiveInfo>();
	public GangBagGetInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _bagId);
		SerializeUtils.WriteInt(stream, _bagType);
		SerializeUtils.WriteShort(stream, (short)_infoList.Count);
		foreach (GangBagReceiveInfo i__infoList in _infoList) {
			SerializeUtils.WriteBean(stream, i__infoList);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		_bagId = SerializeUtils.ReadLong(stream);
		_bagType = SerializeUtils.ReadInt(stream);
		// Receivers are appended to the list made at construction, so the result matches the
		// stream only on a fresh instance.
		int _infoList_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _infoList_length; i++) {
			_infoList.Add(SerializeUtils.ReadBean<GangBagReceiveInfo>(stream));
		}
	}

	public long BagId {
		get { return _bagId; }
		set { _bagId = value; }
	}

	public int BagType {
		get { return _bagType; }
		set { _bagType = value; }
	}

	/// <summary>
	/// Unlike the list classes that use Get and Set methods, this list is exposed as a property.
	/// Its setter replaces the reference outright, so assigning null here makes the next Serialize
	/// fail on Count.
	/// </summary>
	public List<GangBagReceiveInfo> InfoList {
		get { return _infoList; }
		set { _infoList = value; }
	}
}
