/*
 * Carries destiny state under id 311101: a short-counted list of DestinyInfo beans and a
 * short-counted list of the highest passed difficulties, followed by three ints for refresh count,
 * refresh cost and time left. Index i in the difficulty list pairs with index i in the DestinyInfo
 * list. Each list is written with its own count, and both lists come before the three ints in
 * Serialize and Deserialize alike.
 */
using System.IO;
using System.Collections.Generic;

public class ResDestinyInfoMessage : Message {
	private List<DestinyInfo> _destinyInfos = new List<DestinyInfo>();
	private List<int> _passedDifficulties = new List<int>(); // 各角色(同 destinyInfos 的顺序)胜过的最高难度
	private int _refreshTimes; // 今天已刷新的次数
	private int _refreshCost; // 下次刷新的魂石
	private int _refreshLeftTime; // 到每日重置的秒数
	public ResDestinyInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		// Both lists use a short count followed by their items. Each must stay below 32768 entries
		// to round-trip.
		SerializeUtils.WriteShort(stream, (short)_destinyInfos.Count);
		foreach (DestinyInfo i__destinyInfos in _destinyInfos) {
			SerializeUtils.WriteBean(stream, i__destinyInfos);
		}
		SerializeUtils.WriteShort(stream, (short)_passedDifficulties.Count);
		foreach (int i__passedDifficulties in _passedDifficulties) {
			SerializeUtils.WriteInt(stream, i__passedDifficulties);
		}
		SerializeUtils.WriteInt(stream, _refreshTimes);
		SerializeUtils.WriteInt(stream, _refreshCost);
		SerializeUtils.WriteInt(stream, _refreshLeftTime);
	}

	public override void Deserialize(System.IO.Stream stream) {
		int _destinyInfos_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _destinyInfos_length; i++) {
			_destinyInfos.Add(SerializeUtils.ReadBean<DestinyInfo>(stream));
		}
		// The difficulty count is read separately from the destiny count. Callers that pair the
		// lists by index should check that both have the same length.
		int _passedDifficulties_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _passedDifficulties_length; i++) {
			_passedDifficulties.Add(SerializeUtils.ReadInt(stream));
		}
		// These three ints are read only after both lists have been consumed, so they depend on
		// both counts being correct.
		_refreshTimes = SerializeUtils.ReadInt(stream);
		_refreshCost = SerializeUtils.ReadInt(stream);
		_refreshLeftTime = SerializeUtils.ReadInt(stream);
	}

	/// <summary>
	/// Neither list has a setter. The getters return the live lists, so changes made through them
	/// affect later Serialize calls.
	/// </summary>
	public List<DestinyInfo> GetDestinyInfos() {
		return _destinyInfos;
	}

	public List<int> GetPassedDifficulties() {
		return _passedDifficulties;
	}

	public int RefreshTimes {
		get { return _refreshTimes; }
		set { _refreshTimes = value; }
	}

	public int RefreshCost {
		get { return _refreshCost; }
		set { _refreshCost = value; }
	}

	public int RefreshLeftTime {
		get { return _refreshLeftTime; }
		set { _refreshLeftTime = value; }
	}

	public override int GetId() {
		return 311101;
	}
}
