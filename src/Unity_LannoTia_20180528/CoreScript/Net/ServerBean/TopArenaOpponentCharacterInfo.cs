/*
 * Wraps a single list of ArenaFightCharacterInfo, serialized as a short count followed by each
 * character bean.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 巅峰竞技场对手队伍 </summary>
public class TopArenaOpponentCharacterInfo : IMessageSerialize {
	private List<ArenaFightCharacterInfo> _oppoCharacters = new List<ArenaFightCharacterInfo>();
	public TopArenaOpponentCharacterInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_oppoCharacters.Count);
		foreach (ArenaFightCharacterInfo i__oppoCharacters in _oppoCharacters) {
			SerializeUtils.WriteBean(stream, i__oppoCharacters);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		// Appends to the existing list, so a fresh instance is expected. A stored count of 0
		// leaves the team empty.
		int _oppoCharacters_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _oppoCharacters_length; i++) {
			_oppoCharacters.Add(SerializeUtils.ReadBean<ArenaFightCharacterInfo>(stream));
		}
	}

	public List<ArenaFightCharacterInfo> GetOppoCharacters() {
		return _oppoCharacters;
	}
	/// <summary>
	/// Keeps the given list itself, so later changes by the caller appear in the next Serialize.
	/// </summary>
	public void SetOppoCharacters(List<ArenaFightCharacterInfo> oppoCharacters) {
		_oppoCharacters = oppoCharacters;
	}
}
