/*
 * Wraps the item list from a sweep. Serialize writes a short count followed by each ItemInfo bean.
 * Deserialize appends that many items to the existing list, so a reused instance keeps its earlier
 * entries.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 扫荡奖励 </summary>
public class MopReward : IMessageSerialize {
	private List<ItemInfo> _rewardInfo = new List<ItemInfo>();
	public MopReward() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_rewardInfo.Count);
		foreach (ItemInfo i__rewardInfo in _rewardInfo) {
			SerializeUtils.WriteBean(stream, i__rewardInfo);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		int _rewardInfo_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewardInfo_length; i++) {
			_rewardInfo.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public List<ItemInfo> GetRewardInfo() {
		return _rewardInfo;
	}
	public void SetRewardInfo(List<ItemInfo> rewardInfo) {
		_rewardInfo = rewardInfo;
	}
}
