/*
 * Holds one base escort reward as three ints (system, reward id and amount), written and read in
 * that order. EscortMainDetailInfo streams a counted list of these as nested beans, so its field
 * order is part of that message too.
 */
using System.IO;

/// <summary> 押镖基础奖励 </summary>
public class EscortRewardBase : IMessageSerialize {
	private int _system;
	private int _rewardId;
	private int _rewardNum;
	public EscortRewardBase() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _system);
		SerializeUtils.WriteInt(stream, _rewardId);
		SerializeUtils.WriteInt(stream, _rewardNum);
	}

	public void Deserialize(System.IO.Stream stream) {
		_system = SerializeUtils.ReadInt(stream);
		_rewardId = SerializeUtils.ReadInt(stream);
		_rewardNum = SerializeUtils.ReadInt(stream);
	}

	public int System {
		get { return _system; }
		set { _system = value; }
	}

	public int RewardId {
		get { return _rewardId; }
		set { _rewardId = value; }
	}

	public int RewardNum {
		get { return _rewardNum; }
		set { _rewardNum = value; }
	}
}
