/*
 * Carries a reward result: a system type int followed by a short count and that many ItemInfo
 * beans. Serialize and Deserialize share this order.
 */
using System.Collections.Generic;
using System.IO;

public class ResRewardResultMessage : Message {
	private int _systemType;
	private List<ItemInfo> _rewardInfo = new List<ItemInfo>();
	public ResRewardResultMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _systemType);
		SerializeUtils.WriteShort(stream, (short)_rewardInfo.Count);
		foreach (ItemInfo i__rewardInfo in _rewardInfo) {
			SerializeUtils.WriteBean(stream, i__rewardInfo);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_systemType = SerializeUtils.ReadInt(stream);
		int _rewardInfo_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewardInfo_length; i++) {
			_rewardInfo.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public int SystemType {
		get { return _systemType; }
		set { _systemType = value; }
	}

	/// <summary>
	/// Returns the live list, so changes a caller makes are seen by a later Serialize.
	/// SetRewardInfo swaps in another list by reference.
	/// </summary>
	public List<ItemInfo> GetRewardInfo() {
		return _rewardInfo;
	}
	public void SetRewardInfo(List<ItemInfo> rewardInfo) {
		_rewardInfo = rewardInfo;
	}

	public override int GetId() {
		return 102101;
	}
}
