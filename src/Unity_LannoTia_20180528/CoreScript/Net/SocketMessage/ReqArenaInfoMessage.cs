/*
 * Sends the defending team as a list of ArenaFightCharacterInfo beans. Serialize writes the count
 * as a short and then each bean; Deserialize reads the count and appends that many beans.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 请求竞技场信息(排名、剩余挑战次数、对手、防守记录)，并交上己方的防守队伍 </summary>
public class ReqArenaInfoMessage : Message {
	private List<ArenaFightCharacterInfo> _defendCharacterInfos = new List<ArenaFightCharacterInfo>();
	public ReqArenaInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_defendCharacterInfos.Count);
		foreach (ArenaFightCharacterInfo i__defendCharacterInfos in _defendCharacterInfos) {
			SerializeUtils.WriteBean(stream, i__defendCharacterInfos);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Entries are appended rather than replacing the list, so a reused instance keeps its old
		// entries ahead of the new ones.
		int _defendCharacterInfos_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _defendCharacterInfos_length; i++) {
			_defendCharacterInfos.Add(SerializeUtils.ReadBean<ArenaFightCharacterInfo>(stream));
		}
	}

	public List<ArenaFightCharacterInfo> GetDefendCharacterInfos() {
		return _defendCharacterInfos;
	}
	/// <summary>
	/// Replaces the list reference; a null list would make Serialize throw when it reads Count.
	/// </summary>
	public void SetDefendCharacterInfos(List<ArenaFightCharacterInfo> defendCharacterInfos) {
		_defendCharacterInfos = defendCharacterInfos;
	}

	public override int GetId() {
		return 259101;
	}
}
