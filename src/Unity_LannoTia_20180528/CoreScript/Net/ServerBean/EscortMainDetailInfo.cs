/*
 * Carries the escort main details: five ints (star count, two costs, total time and reward ratio),
 * then two length-prefixed lists, the reward bases as nested beans and the used character ids as
 * ints. Each list is preceded by its own 16-bit count. Deserialize reads the lists back in the
 * same order Serialize writes them, so the reward list must always come before the character ids.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 押镖信息 </summary>
public class EscortMainDetailInfo : IMessageSerialize {
	private int _starNum;
	private int _allStartCost;
	private int _onceCost;
	private int _totalTime;
	private int _rewardRatio; // 万分比
	private List<EscortRewardBase> _rewardBase = new List<EscortRewardBase>();
	private List<int> _usedCharactes = new List<int>();
	public EscortMainDetailInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _starNum);
		SerializeUtils.WriteInt(stream, _allStartCost);
		SerializeUtils.WriteInt(stream, _onceCost);
		SerializeUtils.WriteInt(stream, _totalTime);
		// Under the per-ten-thousand unit noted on the field, a value of 2500 stands for one
		// quarter.
		SerializeUtils.WriteInt(stream, _rewardRatio);
		SerializeUtils.WriteShort(stream, (short)_rewardBase.Count);
		foreach (EscortRewardBase i__rewardBase in _rewardBase) {
			SerializeUtils.WriteBean(stream, i__rewardBase);
		}
		// This second count begins right after the last reward bean, so a reader that consumed too
		// few or too many reward beans would misread it.
		SerializeUtils.WriteShort(stream, (short)_usedCharactes.Count);
		foreach (int i__usedCharactes in _usedCharactes) {
			SerializeUtils.WriteInt(stream, i__usedCharactes);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		_starNum = SerializeUtils.ReadInt(stream);
		_allStartCost = SerializeUtils.ReadInt(stream);
		_onceCost = SerializeUtils.ReadInt(stream);
		_totalTime = SerializeUtils.ReadInt(stream);
		_rewardRatio = SerializeUtils.ReadInt(stream);
		// Both lists are appended to the ones created with the instance; a fresh object yields
		// exactly the streamed entries, while a reused one keeps its earlier items first.
		int _rewardBase_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewardBase_length; i++) {
			_rewardBase.Add(SerializeUtils.ReadBean<EscortRewardBase>(stream));
		}
		int _usedCharactes_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _usedCharactes_length; i++) {
			_usedCharactes.Add(SerializeUtils.ReadInt(stream));
		}
	}

	public int StarNum {
		get { return _starNum; }
		set { _starNum = value; }
	}

	public int AllStartCost {
		get { return _allStartCost; }
		set { _allStartCost = value; }
	}

	public int OnceCost {
		get { return _onceCost; }
		set { _onceCost = value; }
	}

	public int TotalTime {
		get { return _totalTime; }
		set { _totalTime = value; }
	}

	public int RewardRatio {
		get { return _rewardRatio; }
		set { _rewardRatio = value; }
	}

	public List<EscortRewardBase> GetRewardBase() {
		return _rewardBase;
	}
	public void SetRewardBase(List<EscortRewardBase> rewardBase) {
		_rewardBase = rewardBase;
	}

	public List<int> GetUsedCharactes() {
		return _usedCharactes;
	}
	public void SetUsedCharactes(List<int> usedCharactes) {
		_usedCharactes = usedCharactes;
	}
}
