/*
 * Sends two lists, int difficulty ids and then ClearanceInfo beans, each with its own short count.
 * Deserialize rebuilds them in the same order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 玩家各关卡难度的通关信息(登录时): 关卡难度 id 与其通关信息一一对应 </summary>
public class ResLevelInfosMessage : Message {
	/// <summary>
	/// Index i here pairs with index i in _clearanceInfos. Each list carries its own count, so that
	/// pairing depends on the sender keeping both lists the same length.
	/// </summary>
	private List<int> _levelDifficultIds = new List<int>();
	private List<ClearanceInfo> _clearanceInfos = new List<ClearanceInfo>();
	public ResLevelInfosMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_levelDifficultIds.Count);
		foreach (int i__levelDifficultIds in _levelDifficultIds) {
			SerializeUtils.WriteInt(stream, i__levelDifficultIds);
		}
		SerializeUtils.WriteShort(stream, (short)_clearanceInfos.Count);
		foreach (ClearanceInfo i__clearanceInfos in _clearanceInfos) {
			SerializeUtils.WriteBean(stream, i__clearanceInfos);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Ids are read as plain ints, one per entry. A negative count leaves the list empty and
		// moves straight on to the second count.
		int _levelDifficultIds_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _levelDifficultIds_length; i++) {
			_levelDifficultIds.Add(SerializeUtils.ReadInt(stream));
		}
		int _clearanceInfos_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _clearanceInfos_length; i++) {
			_clearanceInfos.Add(SerializeUtils.ReadBean<ClearanceInfo>(stream));
		}
	}

	public List<int> GetLevelDifficultIds() {
		return _levelDifficultIds;
	}
	public void SetLevelDifficultIds(List<int> levelDifficultIds) {
		_levelDifficultIds = levelDifficultIds;
	}

	public List<ClearanceInfo> GetClearanceInfos() {
		return _clearanceInfos;
	}
	public void SetClearanceInfos(List<ClearanceInfo> clearanceInfos) {
		_clearanceInfos = clearanceInfos;
	}

	public override int GetId() {
		return 233101;
	}
}
