/*
 * Carries the result of a collaterals search: a result int, a cooldown time, a type int and then
 * the reward items. Serialize writes the three ints, then a short count with each ItemInfo bean.
 * Deserialize reads them back in exactly that order.
 */
using System.Collections.Generic;
using System.IO;

public class ResSoulCollateralsSearchMessage : Message {
	private int _result;
	private int _cdTime;
	private int _type;
	private List<ItemInfo> _rewardList = new List<ItemInfo>();
	public ResSoulCollateralsSearchMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _result);
		SerializeUtils.WriteInt(stream, _cdTime);
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteShort(stream, (short)_rewardList.Count);
		foreach (ItemInfo i__rewardList in _rewardList) {
			SerializeUtils.WriteBean(stream, i__rewardList);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_result = SerializeUtils.ReadInt(stream);
		_cdTime = SerializeUtils.ReadInt(stream);
		_type = SerializeUtils.ReadInt(stream);
		// The reward count is read after all three ints. Items are appended to the list made at
		// construction, so a count of zero leaves it empty whatever the result value.
		int _rewardList_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewardList_length; i++) {
			_rewardList.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public int Result {
		get { return _result; }
		set { _result = value; }
	}

	public int CdTime {
		get { return _cdTime; }
		set { _cdTime = value; }
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}

	public List<ItemInfo> GetRewardList() {
		return _rewardList;
	}
	public void SetRewardList(List<ItemInfo> rewardList) {
		_rewardList = rewardList;
	}

	public override int GetId() {
		return 115103;
	}
}
