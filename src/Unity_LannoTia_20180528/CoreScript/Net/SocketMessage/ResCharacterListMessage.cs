/*
 * Carries a list of CharacterBaseInfo beans under id 171201. The list is written as a short count
 * followed by each bean, and read back with the same layout.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 玩家已解锁的武将(开始游戏前发来) </summary>
public class ResCharacterListMessage : Message {
	private List<CharacterBaseInfo> _characterList = new List<CharacterBaseInfo>();
	public ResCharacterListMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		// The count is cast to short, so the list must hold fewer than 32768 characters to
		// round-trip.
		SerializeUtils.WriteShort(stream, (short)_characterList.Count);
		foreach (CharacterBaseInfo i__characterList in _characterList) {
			SerializeUtils.WriteBean(stream, i__characterList);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		int _characterList_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _characterList_length; i++) {
			// Appends each bean. An empty list on the wire is just a zero count, which leaves the
			// list untouched.
			_characterList.Add(SerializeUtils.ReadBean<CharacterBaseInfo>(stream));
		}
	}

	public List<CharacterBaseInfo> GetCharacterList() {
		return _characterList;
	}
	public void SetCharacterList(List<CharacterBaseInfo> characterList) {
		_characterList = characterList;
	}

	public override int GetId() {
		return 171201;
	}
}
