/*
 * Describes one reward tier: a description string, the items granted and the items required.
 * Serialize writes the string, then the reward list, then the required list, each as a 16-bit
 * count plus ItemInfo beans. Deserialize reads them in that same order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 活动奖励 </summary>
public class CampRewardInfo : IMessageSerialize {
	private string _describe;
	private List<ItemInfo> _rewardItem = new List<ItemInfo>();
	private List<ItemInfo> _needItem = new List<ItemInfo>();
	public CampRewardInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteString(stream, _describe);
		SerializeUtils.WriteShort(stream, (short)_rewardItem.Count);
		foreach (ItemInfo i__rewardItem in _rewardItem) {
			SerializeUtils.WriteBean(stream, i__rewardItem);
		}
		SerializeUtils.WriteShort(stream, (short)_needItem.Count);
		foreach (ItemInfo i__needItem in _needItem) {
			SerializeUtils.WriteBean(stream, i__needItem);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		_describe = SerializeUtils.ReadString(stream);
		// Both lists use the same ItemInfo type, so swapping their order on one side would not be
		// caught by type checks and would silently exchange rewards with requirements.
		int _rewardItem_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewardItem_length; i++) {
			_rewardItem.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
		int _needItem_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _needItem_length; i++) {
			_needItem.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public string Describe {
		get { return _describe; }
		set { _describe = value; }
	}

	public List<ItemInfo> GetRewardItem() {
		return _rewardItem;
	}
	public void SetRewardItem(List<ItemInfo> rewardItem) {
		_rewardItem = rewardItem;
	}

	public List<ItemInfo> GetNeedItem() {
		return _needItem;
	}
	public void SetNeedItem(List<ItemInfo> needItem) {
		_needItem = needItem;
	}
}
