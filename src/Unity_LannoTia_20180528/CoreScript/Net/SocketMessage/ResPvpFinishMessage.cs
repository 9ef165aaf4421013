/*
 * Carries a battle result: a system type, a win flag, a gain value and a list of reward items.
 * Serialize writes the three ints, then a short count and each ItemInfo bean. Deserialize reads
 * them back in that same order, so the two methods must always change together.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 战斗结算：胜负，所得(积分、抢到的蝴蝶)和奖励 </summary>
public class ResPvpFinishMessage : Message {
	private int _systemType;
	private int _isWin;
	private int _gain;
	private List<ItemInfo> _reward = new List<ItemInfo>();
	public ResPvpFinishMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _systemType);
		SerializeUtils.WriteInt(stream, _isWin);
		SerializeUtils.WriteInt(stream, _gain);
		SerializeUtils.WriteShort(stream, (short)_reward.Count);
		foreach (ItemInfo i__reward in _reward) {
			SerializeUtils.WriteBean(stream, i__reward);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_systemType = SerializeUtils.ReadInt(stream);
		_isWin = SerializeUtils.ReadInt(stream);
		_gain = SerializeUtils.ReadInt(stream);
		// Items are appended to the reward list, which is empty only on a fresh instance. With a
		// count of zero, no beans are read.
		int _reward_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _reward_length; i++) {
			_reward.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public int SystemType {
		get { return _systemType; }
		set { _systemType = value; }
	}

	public int IsWin {
		get { return _isWin; }
		set { _isWin = value; }
	}

	public int Gain {
		get { return _gain; }
		set { _gain = value; }
	}

	public List<ItemInfo> GetReward() {
		return _reward;
	}
	public void SetReward(List<ItemInfo> reward) {
		_reward = reward;
	}

	public override int GetId() {
		return 265203;
	}
}
