/*
 * Carries a state int and a reward item list for a resource update. The state is written first,
 * then a short count and each ItemInfo bean, and Deserialize mirrors that order.
 */
using System.Collections.Generic;
using System.IO;

public class ResResourceUpdateRewardInitMessage : Message {
	private int _state;
	private List<ItemInfo> _rewardList = new List<ItemInfo>();
	public ResResourceUpdateRewardInitMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _state);
		SerializeUtils.WriteShort(stream, (short)_rewardList.Count);
		foreach (ItemInfo i__rewardList in _rewardList) {
			SerializeUtils.WriteBean(stream, i__rewardList);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_state = SerializeUtils.ReadInt(stream);
		// Reward items are appended to the list set up at construction, so reading into a fresh
		// instance gives exactly the count read here.
		int _rewardList_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewardList_length; i++) {
			_rewardList.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public int State {
		get { return _state; }
		set { _state = value; }
	}

	public List<ItemInfo> GetRewardList() {
		return _rewardList;
	}
	public void SetRewardList(List<ItemInfo> rewardList) {
		_rewardList = rewardList;
	}

	public override int GetId() {
		return 103102;
	}
}
