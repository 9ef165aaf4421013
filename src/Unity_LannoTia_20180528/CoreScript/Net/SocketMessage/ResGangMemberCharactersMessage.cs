/*
 * Sends a long player id followed by a short-counted list of CharacterSyncInfo beans; the id is
 * always read before the list.
 */
using System.Collections.Generic;
using System.IO;

public class ResGangMemberCharactersMessage : Message {
	/// <summary>
	/// Uses the long helpers, unlike the short count that follows; swapping either helper would
	/// misread the rest of the stream.
	/// </summary>
	private long _playerId;
	private List<CharacterSyncInfo> _characters = new List<CharacterSyncInfo>();
	public ResGangMemberCharactersMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteShort(stream, (short)_characters.Count);
		foreach (CharacterSyncInfo i__characters in _characters) {
			SerializeUtils.WriteBean(stream, i__characters);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		// Characters are appended to the existing list, so the list must be empty beforehand to
		// hold only this message's entries.
		int _characters_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _characters_length; i++) {
			_characters.Add(SerializeUtils.ReadBean<CharacterSyncInfo>(stream));
		}
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}

	public List<CharacterSyncInfo> GetCharacters() {
		return _characters;
	}
	public void SetCharacters(List<CharacterSyncInfo> characters) {
		_characters = characters;
	}

	public override int GetId() {
		return 160210;
	}
}
