/*
 * Pairs a gang red packet id with its remaining seconds and a nested GangBagInfo, written and read
 * in that order. The bag id appears both here and inside the nested bean, and nothing in this
 * class checks that the two match.
 */
using System.IO;

/// <summary> 帮派红包剩余时间 </summary>
public class GangBagTimeInfo : IMessageSerialize {
	private long _bagId;
	private int _bagRemainTime; // 秒
	private GangBagInfo _bagInfo;
	public GangBagTimeInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _bagId);
		SerializeUtils.WriteInt(stream, _bagRemainTime);
		SerializeUtils.WriteBean(stream, _bagInfo);
	}

	public void Deserialize(System.IO.Stream stream) {
		_bagId = SerializeUtils.ReadLong(stream);
		_bagRemainTime = SerializeUtils.ReadInt(stream);
		_bagInfo = SerializeUtils.ReadBean<GangBagInfo>(stream);
	}

	public long BagId {
		get { return _bagId; }
		set { _bagId = value; }
	}

	public int BagRemainTime {
		get { return _bagRemainTime; }
		set { _bagRemainTime = value; }
	}

	public GangBagInfo BagInfo {
		get { return _bagInfo; }
		set { _bagInfo = value; }
	}
}
