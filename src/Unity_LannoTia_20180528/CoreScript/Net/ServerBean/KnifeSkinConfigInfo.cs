/*
 * Lists the rewards for one knife skin purchase level: a level integer, then a short count and
 * that many ItemInfo beans. Deserialize appends to _rewardItem without clearing it. GetRewardItem
 * returns that live list rather than a copy.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 刀魂皮肤购买配置 </summary>
public class KnifeSkinConfigInfo : IMessageSerialize {
	private int _level;
	private List<ItemInfo> _rewardItem = new List<ItemInfo>();
	public KnifeSkinConfigInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _level);
		SerializeUtils.WriteShort(stream, (short)_rewardItem.Count);
		foreach (ItemInfo i__rewardItem in _rewardItem) {
			SerializeUtils.WriteBean(stream, i__rewardItem);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		_level = SerializeUtils.ReadInt(stream);
		int _rewardItem_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewardItem_length; i++) {
			_rewardItem.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public int Level {
		get { return _level; }
		set { _level = value; }
	}

	public List<ItemInfo> GetRewardItem() {
		return _rewardItem;
	}
	public void SetRewardItem(List<ItemInfo> rewardItem) {
		_rewardItem = rewardItem;
	}
}
